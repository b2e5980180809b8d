/*
 * Steps through a serialized list of guide pages. Each release of the primary mouse button hides
 * and removes the first page, then shows the next one, or closes the panel once none are left.
 */
using System.Collections.Generic;
using RENVARIX.Core;

namespace RENVARIX.UI.Panel
{
    using RENVARIX.Data;
    using UnityEngine;

    public class UIGuidePanel :BasePanel
    {

        [SerializeField]
        private List<RectTransform> GuidContentList = new List<RectTransform>();
        

        void Update()
        {
            if (GuidContentList.Count>0 && Input.GetMouseButtonUp(0))
            {
                GuidContentList[0].gameObject.SetActive(false);
                // Removing each page as it is shown means this instance cannot run through the
                // pages again.
                GuidContentList.RemoveAt(0);
                if (GuidContentList.Count>0)
                {
                    GuidContentList[0].gameObject.SetActive(true);
                }
                else
                {
                    ClosePanel("UIGuidePanel");
                }
            }
        }
    }

}
