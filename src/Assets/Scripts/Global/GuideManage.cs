//新手引导管理：记录当前步骤和正在进行的步骤
public class GuideManage : Singleton<GuideManage>
{
    public delegate void OnGuideSuccEvent(int step);
    public OnGuideSuccEvent OnGuideSucc;

    //第12步合成的次数
    public int MergeCount = 0;

    private int _curGuideStep = 1;
    private int _doingGuideStep = 0;

    public int CurGuideStep
    {
        get { return _curGuideStep; }
    }

    public int DoingGuideStep
    {
        get { return _doingGuideStep; }
    }

    //开始进行当前步骤
    public void SetGuideBegin()
    {
        _doingGuideStep = _curGuideStep;
    }

    //正在进行的步骤完成：下一步成为当前步骤，然后通知完成的步骤
    public void SetGuideSucc()
    {
        // This acts only after SetGuideBegin. For example, with doing step 3, the current step
        // becomes 4, the doing step becomes 0 and listeners receive 3. A second call returns
        // without doing anything.
        int step = _doingGuideStep;
        if (step == 0)
        {
            return;
        }
        _doingGuideStep = 0;
        _curGuideStep = step + 1;
        if (OnGuideSucc != null)
        {
            OnGuideSucc(step);
        }
    }
}
