/*
 * Empty component that CoroutineMgr adds to its host GameObject to run coroutines.
 */
using UnityEngine;

public class AAAGame : MonoBehaviour
{
}
