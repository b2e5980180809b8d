/*
 * Mirrors selected Unity log messages into an on-screen Text, with a button that shows or hides
 * it. Errors are copied, plain logs only when they contain UI:, and detail adds the stack trace to
 * each entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogRecord : MonoBehaviour {

    public Button btShow;

    public bool Enable;

    /// <summary>
    /// 打印调用堆栈
    /// </summary>
    public bool detail;

    public Text txtLog;
    bool show = true;

    void Start () {

        // The object persists across scenes even when Enable is false, though it then neither
        // hooks the button nor listens to logs.
        DontDestroyOnLoad(gameObject);

        if (!Enable)
        {
            return;
        }

        btShow.onClick.AddListener(() =>
        {
            show = !show;

            // Each toggle empties the log once it is longer than 400 characters, which keeps the
            // text from growing without bound.
            if(txtLog.text.ToCharArray().Length > 400)
            {
                txtLog.text = string.Empty;
            }
            txtLog.gameObject.SetActive(show);
        });

        Application.logMessageReceived += Application_logMessageReceived;
	}

    void OnDestroy()
    {
        Application.logMessageReceived -= Application_logMessageReceived;
    }

    private void Application_logMessageReceived(string condition, string stackTrace, LogType type)
    {
        switch (type)
        {
            case LogType.Error:
                if (detail)
                {
                    txtLog.text += condition + "\n" + stackTrace + "\n";
                }
                else
                {
                    txtLog.text += "[ERROR]:" + condition + "\n";
                }
                break;
            // Assert, warning and exception messages are dropped.
            case LogType.Assert:
                break;
            case LogType.Warning:
                break;
            case LogType.Log:
                if (!condition.Contains("UI:"))
                {
                    return;
                }
                if (detail)
                {
                    txtLog.text += condition + "\n" + stackTrace + "\n";
                }
                else
                {
                    txtLog.text += condition + "\n";
                }
                break;
            case LogType.Exception:
                break;

            default:
                break;
        }
    }
}
