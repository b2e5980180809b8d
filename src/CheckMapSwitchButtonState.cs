/*
 * When its button is clicked, shows minIcon exactly while MapManager.MapSmall is true.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckMapSwitchButtonState : MonoBehaviour
{
    public GameObject minIcon;

    // Use this for initialization
    void Start()
    { 
        GetComponent<Button>().onClick.AddListener(CheckIconState); 
    }

    public void CheckIconState()
    { 
        minIcon.SetActive(MapManager.MapSmall);
    }
}
