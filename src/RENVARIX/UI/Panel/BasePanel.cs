using UnityEngine;

namespace RENVARIX.UI.Panel
{
    /// <summary>
    /// Base for panels shown through UIMgr. isAnimate blocks Open and Close while a tween is
    /// playing.
    /// </summary>
    public abstract class BasePanel : MonoBehaviour
    {
        protected UIMgr Manager = UIMgr.Instance;
        protected ScreenOriginChanger origin = ScreenOriginChanger.Instance;

        public bool isAnimate;
        public UIPlayTween upt;

        public UILayer parentLayer;
        /// <summary>
        /// The data the panel was built with, given again when the orientation change rebuilds it.
        /// </summary>
        public object panelData;

        /// <summary>
        /// 打开面板
        /// </summary>
        /// <param name="panelName">The name of panel you want to open.</param>
        /// <param name="o">O.</param>
        protected void OpenPanel(string panelName, object o = null, UILayer layer = UILayer.Layer5)
        {
            UIMgr.Instance.Open(panelName, o , layer);
        }


        /// <summary>
        /// 隐藏面板
        /// </summary>
        /// <param name="panelName">The name of panel you want to hide.</param>
        /// <param name="destroy">If set to <c>true</c> destroy.</param>
        protected void ClosePanel(string panelName, bool destroy = true)
        {
            UIMgr.Instance.Close(panelName, destroy);
        }

        /// <summary>
        /// 初始化面板
        /// </summary>
        /// <param name="o">传递到面板的参数.</param>
        public virtual void InitPanel(object o)
        {

        }

        public virtual void Open(object o, UILayer layer)
        {
            // A call made during a tween is dropped, not queued.
            if (isAnimate)
                return;

            parentLayer = layer;
            // Passing false keeps the panel's local position and scale relative to the layer.
            transform.SetParent(Manager.GetLayer(layer),false);
            gameObject.SetActive(true);

            if (upt)
            {
                isAnimate = true;
                // Set replaces any earlier onFinished handler, so the close callback never fires
                // after an open tween, or the reverse.
                EventDelegate.Set(upt.onFinished,()=> {
                    this.isAnimate = false;
                });
                // Group 0 plays forward to open. Close uses group 1 played in reverse.
                upt.tweenGroup = 0;
                upt.Play(true);
            }
        }

        public virtual bool Close(bool destroy = true)
        {
            // Unity's == also reports a destroyed object as null.
            if(gameObject == null)
            {
                Debug.Log("GoNull");
                return false;
            }

            Debug.Log("isAnimate:" + isAnimate);
            // false means the close was refused. true means it finished now or will finish when
            // the tween ends.
            if (isAnimate)
                return false;

            if (upt)
            {
                isAnimate = true;
                EventDelegate.Set(this.upt.onFinished, () =>
                {
                    this.isAnimate = false;
                    if (destroy)
                        Destroy(this.gameObject);
                    else
                        this.gameObject.SetActive(false);
                });
                this.upt.tweenGroup = 1;
                this.upt.Play(false);
            }
            else if (destroy)
            {
                Destroy(this.gameObject);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
            return true;
        }
        
    }

}
