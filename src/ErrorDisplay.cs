/*
 * While enabled, appends every log message to one growing string and shows it in a scrollable
 * label when Log is set. Disabling the component unregisters the callback.
 */
using UnityEngine;

public class ErrorDisplay : MonoBehaviour {
    string m_logs;
    public bool Log;
    Vector2 m_scroll;
    internal void OnEnable() {
        Application.RegisterLogCallback(HandleLog);
    }
    internal void OnDisable() {
        Application.RegisterLogCallback(null);
    }
    void HandleLog(string logString, string stackTrace, LogType type) {
        // Only the message text is kept; the stack trace and log type are dropped, and the string
        // is never trimmed.
        m_logs = m_logs + logString + "\n";
    }
    internal void OnGUI() {
        if (!Log) return;
        m_scroll = GUILayout.BeginScrollView(m_scroll);
        GUILayout.Label(m_logs);
        GUILayout.EndScrollView();
    }
}
