/*
 * Declares part of a class holding a static instance of itself and a string-keyed question-data
 * map.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using ArabicSupport;

public partial class QuestionDataManager {
    private static QuestionDataManager m_instance;

    private Dictionary<string, QuestionData> m_data;
}
