/*
 * Reads the current Unix time in whole seconds and formats a count of seconds as a countdown.
 */
using System;

public class TimeHelper
{
    //当前时间（Unix时间戳，秒），完成时间都按它保存，重启后依然有效
    public static int GetTotalSecond()
    {
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    //倒计时文本：01:05，超过一小时为 1:02:03
    public static string GetGameTimeStr(int seconds)
    {
        int hour = seconds / 3600;
        // 3725 gives 1, 2 and 5, shown as 1:02:05, while 65 gives 01:05.
        int minute = seconds % 3600 / 60;
        int second = seconds % 60;
        if (hour > 0)
        {
            return string.Format("{0}:{1:D2}:{2:D2}", hour, minute, second);
        }
        return string.Format("{0:D2}:{1:D2}", minute, second);
    }
}
