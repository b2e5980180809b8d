/*
 * Panel with two buttons: one asks the ImagePicker on the same GameObject to pick an image, and
 * the other closes this panel through the UI manager. Listeners are added in Start, after Awake
 * has fetched the picker.
 */
using UnityEngine.UI;
using UnityEngine;

namespace RENVARIX.UI.Panel
{
    // Panel cho UI chụp ảnh
    public class UITakePicture : BasePanel
    {
        public Button SelectPic;
        public Button Cancel;
        ImagePicker imagePicker;

        void Awake()
        {
            imagePicker = GetComponent<ImagePicker>();
        }

        void OnDestroy()
        {
            Debug.Log("========>UIMainPanel Destroy:" + transform.parent.name);
        }

        void Start()
        {
            Debug.Log("========>UIMainPanel Start:" + transform.parent.name);


            SelectPic.onClick.AddListener(OnSelectPic);
            Cancel.onClick.AddListener(OnCancel);
        }

        private void OnSelectPic()
        {

            imagePicker.PickImage();
        }

        private void OnCancel()
        {
            Manager.Close("UITakePicture", true);
        }
    }
}
