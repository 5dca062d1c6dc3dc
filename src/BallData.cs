/*
 * Holds the values for one ball level, and the constructor copies its six arguments into public
 * fields. ballDataList starts empty on each instance, and GetBallDatas returns that same list
 * rather than a copy. Callers that add to it therefore change the instance's own list.
 */
using System.Collections.Generic;

public class BallData {
    public int id;                                      //编号
    public float radius;                                //半径
    public bool isSpecial;                              //是否是特殊小球
    public string name;                                 //名字
    public int baseScore;                               //初始化本体分数
    public int composeScore;                            //合成此小球获得分数

    public List<BallData> ballDataList = new List<BallData>();

    /// <summary>
    /// 小球数据信息构造函数
    /// </summary>
    /// <param name="id">编号</param>
    /// <param name="radius">半径</param>
    /// <param name="isSpecial">是否是特殊小球</param>
    public BallData(int id, float radius, bool isSpecial, string name, int baseScore, int composeScore) {
        this.id = id;
        this.radius = radius;
        this.isSpecial = isSpecial;
        this.name = name;
        this.baseScore = baseScore;
        this.composeScore = composeScore;
    }

    /// <summary>
    /// 获取小球数据列表
    /// </summary>
    public List<BallData> GetBallDatas() {
        return ballDataList;
    }
}
