/*
 * Keeps the best ScoreCount scores in PlayerPrefs under keys Score0 upward, highest first, so
 * index 0 holds the best score.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 本地存档：历史分数（从高到低）
/// </summary>
public static class PlayerLocalData {
    /// <summary>
    /// 保存的分数个数，与分数板的标签个数相同
    /// </summary>
    public const int ScoreCount = 5;

    /// <summary>
    /// 确保分数列表存在
    /// </summary>
    public static void SetScore() {
        for (int i = 0; i < ScoreCount; i++) {
            if (!PlayerPrefs.HasKey("Score" + i)) {
                PlayerPrefs.SetInt("Score" + i, 0);
            }
        }
    }

    public static List<int> GetScoreList() {
        List<int> list = new List<int>();
        for (int i = 0; i < ScoreCount; i++) {
            list.Add(PlayerPrefs.GetInt("Score" + i));
        }
        return list;
    }

    /// <summary>
    /// 历史最高得分
    /// </summary>
    public static int GetMaxScore() {
        return GetScoreList()[0];
    }

    /// <summary>
    /// 保存一局的分数：插入列表，只留最高的几个
    /// </summary>
    public static void SaveScore(int score) {
        List<int> list = GetScoreList();
        list.Add(score);
        // Sorting in descending order and then writing only the first ScoreCount entries drops the
        // lowest one: [90, 50, 40, 10, 0] plus 45 becomes [90, 50, 45, 40, 10].
        list.Sort((a, b) => b.CompareTo(a));
        for (int i = 0; i < ScoreCount; i++) {
            PlayerPrefs.SetInt("Score" + i, list[i]);
        }
    }
}
