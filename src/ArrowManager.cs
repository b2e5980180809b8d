/*
 * Awake caches the MeshRenderers under each object in arrows, skipping children inactive at that
 * moment as GetComponentsInChildren does by default. OpenArrow then enables or disables every
 * cached renderer at once.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 控制射箭剧情的箭头序列
/// </summary>
public class ArrowManager : MonoBehaviour
{
    public List<GameObject> arrows = new List<GameObject>();
    private List<MeshRenderer> mrList = new List<MeshRenderer>();

    void Awake()
    {
        mrList.Clear();
        foreach (GameObject obj in arrows)
        {
            MeshRenderer[] meshRenderers = obj.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer mr in meshRenderers)
            {
                mrList.Add(mr);
            }
        }
    }

    void Start()
    {

    }

    public void OpenArrow(object o)
    {
        // The argument must be a boxed bool; any other value throws here before any renderer
        // changes.
        bool open = (bool)o;

        foreach (MeshRenderer mr in mrList)
        {
            mr.enabled = open;
        }
    }
}
