/*
 * Shows a modal dialog with a title, content text and up to three buttons, reusing one shared
 * instance that is built from the "UI/ConfirmDialog" prefab on first use. Show and ShowSelect fill
 * the texts, choose which buttons are visible and store the callbacks. Awake wires each button to
 * its click handler. Each handler schedules its stored callback for the next frame, destroys the
 * dialog and clears the shared instance, so the next call builds a fresh copy.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ConfirmDialog : MonoBehaviour {

	#region Public Field
	public const string dialogPath = "UI/ConfirmDialog";
	public Transform self;
	public Text txtTitle;
	public Text txtContent;
	public Button btOK;
	public Button btConfirm;
	public Button btCancel;
	#endregion

	#region Private Field

	private System.Action btOKAction;
	private System.Action btConfirmAction;
	private System.Action btCancelAction;

	/// <summary>
	/// Shared dialog; null means the next Show or ShowSelect call instantiates the prefab again.
	/// </summary>
	static ConfirmDialog instance = null;

	#endregion

	public static void Show(string title,string content,System.Action onOK,System.Action onConfirm, float width= 570, float height = 300)
	{
		if (instance == null) {
			var prefab = Instantiate(Resources.Load(dialogPath)) as GameObject;
			instance = prefab.GetComponent<ConfirmDialog> ();
		}
		instance.txtTitle.text = title;
		instance.txtContent.text = content;
		// Cancel's visibility follows onConfirm, so passing only onOK gives a single OK button,
		// while passing onConfirm shows the confirm/cancel pair.
		instance.btOK.gameObject.SetActive(onOK != null);
		instance.btConfirm.gameObject.SetActive (onConfirm != null);
		instance.btCancel.gameObject.SetActive (onConfirm != null);
		instance.btOKAction = onOK;
		instance.btConfirmAction = onConfirm;
		instance.self.gameObject.SetActive (true);
		UIExtern.SetRectSize (instance.self, width, height);
	}

	public static void ShowSelect(string title,string content,string leftTxt,string rightText,System.Action onLeft,System.Action onRight, float width= 570, float height = 300)
	{
		if (instance == null) {
			var prefab  = Singleton<ResMgr>.Instance.InstanceGameObject(dialogPath);
			instance = prefab.GetComponent<ConfirmDialog> ();
		}
		instance.txtTitle.text = title;
		instance.txtContent.text = content;
		instance.btOK.gameObject.SetActive(false);
		// The confirm button's parent is activated explicitly, because the pair must be visible
		// even when the prefab's container starts hidden.
		instance.btConfirm.transform.parent.gameObject.SetActive(true);
		instance.btConfirm.gameObject.SetActive (true);
		instance.btCancel.gameObject.SetActive (true);
		instance.btCancel.GetComponentInChildren<Text>().text = leftTxt;
		instance.btConfirm.GetComponentInChildren<Text>().text = rightText;
		instance.btCancelAction = onLeft;
		instance.btConfirmAction = onRight;
		instance.self.gameObject.SetActive (true);
		UIExtern.SetRectSize (instance.self, width, height);
	}

	void Awake()
	{
		btOK.onClick.AddListener(OnOKClick);
		btConfirm.onClick.AddListener(OnConfirmClick);
		btCancel.onClick.AddListener (OnCancelClick);
	}

	/// <summary>
	/// Skips one frame, so the callback runs after the dialog has been torn down.
	/// </summary>
	IEnumerator Wait(System.Action action)
	{
		yield return 0;
		action ();
	}

	/// <summary>
	/// 点击取消按钮
	/// </summary>
	void OnCancelClick()
	{
		if (btCancelAction != null) {
			// Started through CoroutineMgr rather than this component, which is destroyed just
			// below.
			CoroutineMgr.Start (Wait(btCancelAction));
		}	
		// Destroys the parent of the panel, which removes the whole dialog hierarchy.
		Destroy (self.parent.gameObject);
		instance = null;
	}

	/// <summary>
	/// 点击确认按钮
	/// </summary>
	void OnConfirmClick()
	{
		if (btConfirmAction != null) {
			CoroutineMgr.Start (Wait(btConfirmAction));
		}	
		Destroy (self.parent.gameObject);
		instance = null;
	}

	/// <summary>
	/// ok
	/// </summary>
	void OnOKClick()
	{
		if (btOKAction != null) {
			CoroutineMgr.Start (Wait(btOKAction));
		}	
		Destroy (self.parent.gameObject);
		instance = null;
	}
}
