using UnityEngine;
using UnityEngine.UI;

public class UpdateUserProto : MonoBehaviour {
    string url = "https://oss.media.example/app/";
    public Text txtFWXY;
    public Text txtYSZC;

	// Use this for initialization
	void Start () {
        WebRequestHelper.Get(url + "fwxy.txt", (response) => {
            try
            {
                var str = response.downloadHandler.text;
                // Shows the downloaded text as it is. If the request fails or reading it throws,
                // the text field keeps its previous content.
                if (!response.isNetworkError && !response.isHttpError)
                    txtFWXY.text = str;
            }
            catch (System.Exception e)
            {

                Debug.Log(e.Message);
            }
        });
        WebRequestHelper.Get(url + "yszc.txt", (response) => {
            try
            {
                var str = response.downloadHandler.text;
                if (!response.isNetworkError && !response.isHttpError)
                    txtYSZC.text = str;
            }
            catch (System.Exception e)
            {

                Debug.Log(e.Message);
            }
        });
    }
}
