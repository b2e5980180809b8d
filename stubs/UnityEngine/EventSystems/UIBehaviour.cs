// Stand-in for UnityEngine.EventSystems.UIBehaviour: the base of the UI components, with Unity's overridable lifecycle methods.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        /// <summary>Active and enabled in a live scene (a view that is still an asset is not active).</summary>
        public virtual bool IsActive() => isActiveAndEnabled && gameObject.InWorld;

        /// <summary>True while the object lives in a scene, i.e. not a view asset waiting to be instantiated.</summary>
        internal bool IsLive => gameObject != null && gameObject.InWorld;
    }
}
