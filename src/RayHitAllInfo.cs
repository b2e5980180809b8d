/*
 * Stores the results of one raycast as parallel lists, where the same index in names, objs, points
 * and objsInitPos describes one hit. Each SetData overload clears the lists first and then appends
 * in the order given, so earlier results never mix in. The lookups scan objs or names from front
 * to back.
 */
using System.Collections.Generic;
using UnityEngine;

// 射线照射的全部
[CreateAssetMenu]
public class RayHitAllInfo : ScriptableObject
{
    public Vector3 inputPos; // 输入的屏幕坐标

    public bool clickOnUI;

    public List<string> names = new List<string>();
    public List<GameObject> objs = new List<GameObject>();
    public List<Vector3> points = new List<Vector3>();
    public List<Vector3> objsInitPos = new List<Vector3>();

    /// <summary>
    /// Walks _points.Count entries, so _objs and _objsInitPos need at least that many or indexing
    /// throws. objsInitPos records the position each object in the third list has at call time.
    /// </summary>
    public void SetData(List<Vector3> _points, List<GameObject> _objs, List<GameObject> _objsInitPos)
    {
        Clear();
        for (int i = 0; i < _points.Count; i++)
        {
            names.Add(_objs[i].name);
            objs.Add(_objs[i]);
            points.Add(_points[i]);
            objsInitPos.Add(_objsInitPos[i].transform.position);
        }
    }

    public void SetData(RaycastHit[] hits)
    {
        Clear();
        for (int i = 0; i < hits.Length; i++)
        {
            names.Add(hits[i].transform.name);
            objs.Add(hits[i].transform.gameObject);
            points.Add(hits[i].point);
            objsInitPos.Add(hits[i].transform.position);
        }
    }

    public void SetData(RaycastHit2D[] hits)
    {
        Clear();
        for (int i = 0; i < hits.Length; i++)
        {
            names.Add(hits[i].transform.name);
            objs.Add(hits[i].transform.gameObject);
            points.Add(hits[i].point);
            objsInitPos.Add(hits[i].transform.position);
        }
    }

    /// <summary>
    /// Returns the first object in hit order whose tag equals tagName, or null when none does.
    /// </summary>
    public GameObject GetByTag(string tagName)
    {
        GameObject tarObj = null;
        foreach (var o in objs)
        {
            if (o.tag == tagName)
            {
                tarObj = o;
                break;
            }
        }
        return tarObj;
    }

    /// <summary>
    /// Returns every match in hit order, and an empty list, never null, when nothing matches.
    /// </summary>
    public List<GameObject> GetByTags(string tagName)
    {
        List<GameObject> tarObj = new List<GameObject>();
        foreach (var o in objs)
        {
            if (o.tag == tagName)
            {
                tarObj.Add(o);
            }
        }
        return tarObj;
    }

    public void Clear()
    {
        names.Clear();
        objs.Clear();
        points.Clear();
        if (objsInitPos != null)
        {
            objsInitPos.Clear();
        }
    }

    /// <summary>
    /// A null target always gives false. Otherwise each entry is compared with Unity's == operator
    /// until one matches.
    /// </summary>
    public bool IsExist(GameObject target)
    {
        bool result = false;
        if (target != null)
        {
            foreach (var o in objs)
            {
                if (o == target)
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// A null or empty name gives false without scanning. Otherwise the comparison is ordinal
    /// string equality against names.
    /// </summary>
    public bool IsExist(string _name)
    {
        bool result = false;
        if (!string.IsNullOrEmpty(_name))
        {
            foreach (var n in names)
            {
                if (n == _name)
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }
}
