/*
 * A registry of land tiles keyed by grid index, where key = column * RowCount + row. Within a
 * column, key + 1 is the tile below, and key + RowCount is the same row one column to the right.
 * Objects take 1, 2 or 4 tiles (occ). getComplex builds a tile group from its top-left key, and
 * only owned tiles count. The finders, movers and swappers work on these groups. Which object
 * stands where is kept in LandFrame.CurrentFrame; moves and swaps rewrite it and save the land
 * data.
 */
using System.Collections.Generic;
using UnityEngine;

public class LandData : Singleton<LandData>
{
    //地块的边长
    private const float LandSize = 188f;
    //地块的行数
    public const int RowCount = 7;

    //所有地块
    private Dictionary<int, LandFrame> _landList = new Dictionary<int, LandFrame>();
    //已拥有的地块
    private Dictionary<int, LandFrame> _ownedLandList = new Dictionary<int, LandFrame>();

    public Dictionary<int, LandFrame> LandList
    {
        get { return _landList; }
    }

    public Dictionary<int, LandFrame> OwnedLandList
    {
        get { return _ownedLandList; }
    }

    public void AddLandItem(int key, LandFrame frame)
    {
        // A repeated key replaces the earlier tile. Owned tiles are also entered in the owned
        // list.
        _landList[key] = frame;
        if (frame.LandType == LandType.Owned)
        {
            AddOwnLandItem(key, frame);
        }
    }

    public void AddOwnLandItem(int key, LandFrame frame)
    {
        _ownedLandList[key] = frame;
    }

    //获取可以放下occ大小物体的空地块：1 一块，2 同一行相邻两块，4 2×2的四块
    public List<LandFrame> GetEmptyLandFrame(int occ)
    {
        List<int> keyList = new List<int>(_ownedLandList.Keys);
        // Sorted keys search column by column, top to bottom, so the group with the lowest
        // top-left key wins. If no group fits, the method returns null.
        keyList.Sort();
        for (int i = 0; i < keyList.Count; i++)
        {
            List<LandFrame> lands = getComplex(keyList[i], occ);
            if (lands == null)
            {
                continue;
            }
            bool isAllEmpty = true;
            for (int j = 0; j < lands.Count; j++)
            {
                if (lands[j].CurrentFrame != null)
                {
                    isAllEmpty = false;
                }
            }
            if (isAllEmpty)
            {
                return lands;
            }
        }
        return null;
    }

    //物体在这些地块上的位置
    public Vector2 GetComplexLocation(List<LandFrame> lands)
    {
        Vector2 location = Vector2.zero;
        for (int i = 0; i < lands.Count; i++)
        {
            location += lands[i].Location;
        }
        location = location / lands.Count;
        // Groups of 2 or 4 sit 60 units above the average of their centres. For example, (94, -94)
        // and (282, -94) average to (188, -94) and become (188, -34).
        if (lands.Count == 2 || lands.Count == 4)
        {
            location += new Vector2(0f, 60f);
        }
        return location;
    }

    //pos为物体在地块层中的中心位置（已减去60的抬高）
    public List<LandFrame> GetLandFrameByPosition(Vector2 pos, int occ)
    {
        //左上角地块的中心
        Vector2 topLeft = pos;
        // For example, occ 4 centred at (188, -188) gives a top-left of (94, -94), which is col 0,
        // row 0, key 0.
        if (occ == 2)
        {
            topLeft = pos - new Vector2(LandSize / 2, 0f);
        }
        else if (occ == 4)
        {
            topLeft = pos + new Vector2(-LandSize / 2, LandSize / 2);
        }
        int col = Mathf.FloorToInt(topLeft.x / LandSize);
        int row = Mathf.FloorToInt(-topLeft.y / LandSize);
        // Columns to the right are not bounded here; getComplex returns null for any key that is
        // not owned.
        if (col < 0 || row < 0 || row >= RowCount)
        {
            return null;
        }
        return getComplex(col * RowCount + row, occ);
    }

    public LandFrame GetLandFrameByWorldPosition(Vector3 pos)
    {
        List<int> keyList = new List<int>(_ownedLandList.Keys);
        for (int i = 0; i < keyList.Count; i++)
        {
            LandFrame frame = _ownedLandList[keyList[i]];
            Vector3 center = frame.transform.position;
            Vector3 scale = frame.transform.lossyScale;
            // The half-size is multiplied by lossyScale, so the hit test follows canvas scaling.
            // The first owned tile that matches, in dictionary order, is returned.
            if (Mathf.Abs(pos.x - center.x) <= LandSize / 2 * scale.x && Mathf.Abs(pos.y - center.y) <= LandSize / 2 * scale.y)
            {
                return frame;
            }
        }
        return null;
    }

    //物体所在的地块（物体还没创建时按存档中的id找）
    public List<LandFrame> GetBelongLandsComplex(int fid)
    {
        // A tile matches if its live object has this id. A still-empty tile matches if it holds
        // the id saved before the object was created.
        return getBelongLands(frame => (frame.CurrentFrame != null && frame.CurrentFrame.FruitID == fid) || (frame.CurrentFrame == null && frame.SavedFrameID == fid));
    }

    public List<LandFrame> GetBelongLandsComplex(FruitFrame fruitFrame)
    {
        return getBelongLands(frame => frame.CurrentFrame == fruitFrame);
    }

    //按key顺序找出符合条件的已拥有地块，没有时返回null
    private List<LandFrame> getBelongLands(System.Predicate<LandFrame> belongs)
    {
        List<LandFrame> lands = new List<LandFrame>();
        List<int> keyList = new List<int>(_ownedLandList.Keys);
        keyList.Sort();
        for (int i = 0; i < keyList.Count; i++)
        {
            LandFrame frame = _ownedLandList[keyList[i]];
            if (belongs(frame))
            {
                lands.Add(frame);
            }
        }
        if (lands.Count == 0)
        {
            return null;
        }
        return lands;
    }

    public void MoveToLandComplex(List<LandFrame> lands, FruitFrame fruitFrame)
    {
        // Old tiles are cleared first, so a move onto overlapping tiles, such as a shift by one,
        // ends with all the new tiles set.
        List<LandFrame> oldLands = GetBelongLandsComplex(fruitFrame);
        if (oldLands != null)
        {
            for (int i = 0; i < oldLands.Count; i++)
            {
                oldLands[i].CurrentFrame = null;
            }
        }
        for (int i = 0; i < lands.Count; i++)
        {
            lands[i].CurrentFrame = fruitFrame;
        }
        Singleton<GameData>.Instance.SaveUserLandData();
    }

    public void SwapFruitComplex(FruitFrame frameA, FruitFrame frameB)
    {
        List<LandFrame> landsA = GetBelongLandsComplex(frameA);
        List<LandFrame> landsB = GetBelongLandsComplex(frameB);
        for (int i = 0; i < landsA.Count; i++)
        {
            landsA[i].CurrentFrame = frameB;
        }
        for (int i = 0; i < landsB.Count; i++)
        {
            landsB[i].CurrentFrame = frameA;
        }
        Singleton<GameData>.Instance.SaveUserLandData();
    }

    //以key为左上角的occ大小的已拥有地块，不全是已拥有的返回null
    private List<LandFrame> getComplex(int key, int occ)
    {
        List<int> keys = new List<int>();
        keys.Add(key);
        if (occ == 2)
        {
            keys.Add(key + RowCount);
        }
        else if (occ == 4)
        {
            // A bottom-row key cannot be the top of a 2×2. With RowCount 7, key 6 returns null,
            // because key 7 is the top of the next column.
            if (key % RowCount == RowCount - 1)
            {
                return null;
            }
            keys.Add(key + 1);
            keys.Add(key + RowCount);
            keys.Add(key + RowCount + 1);
        }
        List<LandFrame> lands = new List<LandFrame>();
        for (int i = 0; i < keys.Count; i++)
        {
            LandFrame frame;
            // One tile that is not owned makes the whole group null, so partly owned groups are
            // never returned.
            if (!_ownedLandList.TryGetValue(keys[i], out frame))
            {
                return null;
            }
            lands.Add(frame);
        }
        return lands;
    }
}
