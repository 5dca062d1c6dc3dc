/// <summary>
/// Holds three public static integer arrays. Because they are mutable static fields, any code that
/// writes an element changes it for every reader.
/// </summary>
public static class Define {
    /// <summary>
    /// 刷新时生成的小球
    /// </summary>
    public static int[] _CreateBallList1 = { 1, 1, 1, 2, 3 };
    public static int[] _CreateBallList2 = { 1, 2, 3, 3, 4, 4, 5 };
    /// <summary>
    /// 随机小球概率
    /// </summary>
    public static int[] _CreateBallList3 = 
        {
        14,13, 13, 12, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 2, 2, 2, 2, 2, 2, 2, 2, 2, 
        2, 2, 2, 2, 2, 2, 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1
        
       };
}
