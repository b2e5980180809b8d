/*
 * Single-value ScriptableObject containers that can be created as assets, so every component
 * referencing the same asset reads and writes one shared value. SetValue either takes a raw value
 * or copies from another container. ApplyChange adds to the current value, except in
 * SO_Quaternion, where it multiplies. SO_Vector3 also keeps a separate origin value for offsets
 * that do not build up.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "SOVariables/SO_Bool")]
public class SO_Bool : ScriptableObject
{
    public bool value;
    public void SetValue(bool newValue)
    {
        value = newValue;
    }
    /// <summary>
    /// so must not be null. The bool is copied once, so later changes to so do not follow.
    /// </summary>
    public void SetValue(SO_Bool so)
    {
        value = so.value;
    }
}

[CreateAssetMenu(menuName = "SOVariables/SO_Double")]
public class SO_Double : ScriptableObject
{
    /// <summary>
    /// Inputs come in as floats and are widened exactly to double. Sums from ApplyChange then build
    /// up in double precision.
    /// </summary>
    public double value;

    public void SetValue(float newValue)
    {
        value = newValue;
    }

    public void SetValue(SO_Float so)
    {
        value = so.value;
    }

    public void ApplyChange(float amount)
    {
        value += amount;
    }

    public void ApplyChange(SO_Float so)
    {
        value += so.value;
    }
}

[CreateAssetMenu(menuName = "SOVariables/SO_Float")]
public class SO_Float : ScriptableObject
{
    public float value;

    public void SetValue(float newValue)
    {
        value = newValue;
    }

    public void SetValue(SO_Float so)
    {
        value = so.value;
    }

    public void ApplyChange(float amount)
    {
        value += amount;
    }

    public void ApplyChange(SO_Float so)
    {
        value += so.value;
    }
}

[CreateAssetMenu(menuName = "SOVariables/SO_GameObject")]
public class SO_GameObject : ScriptableObject
{
    public GameObject value;

    public void SetValue(GameObject newValue)
    {
        value = newValue;
    }

    /// <summary>
    /// Copies the reference, so both containers then point at the same GameObject.
    /// </summary>
    public void SetValue(SO_GameObject so)
    {
        value = so.value;
    }

}

[CreateAssetMenu(menuName = "SOVariables/SO_Int")]
public class SO_Int : ScriptableObject
{
    public int value;

    public void SetValue(int newValue)
    {
        value = newValue;
    }

    public void SetValue(SO_Int so)
    {
        value = so.value;
    }

    /// <summary>
    /// In C#'s default unchecked context, a sum past int.MaxValue wraps to a negative number.
    /// </summary>
    public void ApplyChange(int amount)
    {
        value += amount;
    }

    public void ApplyChange(SO_Int so)
    {
        value += so.value;
    }
}

[CreateAssetMenu(menuName = "SOVariables/SO_Quaternion")]
public class SO_Quaternion : ScriptableObject
{
    public Quaternion value;

    public void SetValue(Quaternion newValue)
    {
        value = newValue;
    }

    public void SetValue(SO_Quaternion so)
    {
        value = so.value;
    }

    /// <summary>
    /// Quaternion multiplication is not commutative. The stored result is value * amount, and
    /// swapping the order gives a different rotation in general.
    /// </summary>
    public void ApplyChange(Quaternion amount)
    {
        value *= amount;
    }

    public void ApplyChange(SO_Quaternion so)
    {
        value *= so.value;
    }
}

[CreateAssetMenu(menuName = "SOVariables/SO_String")]
public class SO_String : ScriptableObject
{
    public string value;

    public void SetValue(string newValue)
    {
        value = newValue;
    }

    public void SetValue(SO_String so)
    {
        value = so.value;
    }
}


[CreateAssetMenu(menuName = "SOVariables/SO_Vector2")]
public class SO_Vector2 : ScriptableObject
{
    public Vector2 value;

    public void SetValue(Vector2 newValue)
    {
        value = newValue;
    }

    public void SetValue(SO_Vector2 so)
    {
        value = so.value;
    }

    public void ApplyChange(Vector2 vec)
    {
        value += vec;
    }

    public void ApplyChange(SO_Vector2 so)
    {
        value += so.value;
    }
}

[CreateAssetMenu(menuName = "SOVariables/SO_Vector3")]
public class SO_Vector3 : ScriptableObject
{
    /// <summary>
    /// This is the baseline for ApplyChangeByOrigin. SetValue and ApplyChange never touch it.
    /// </summary>
    public Vector3 originValue = Vector3.zero;
    public Vector3 value = Vector3.zero;

    public void SetOriginValue(Vector3 newValue)
    {
        originValue = newValue;
    }

    /// <summary>
    /// Replaces value with originValue + amount instead of adding to value, so repeated calls do
    /// not accumulate. With originValue (1,0,0), two calls with (0,2,0) both give (1,2,0), while
    /// ApplyChange twice from (1,0,0) gives (1,4,0).
    /// </summary>
    public void ApplyChangeByOrigin(Vector3 amount) // 20201110
    {
        value = originValue + amount;
    }

    public void SetValue(Vector3 newValue)
    {
        value = newValue;
    }

    public void SetValue(SO_Vector3 so)
    {
        value = so.value;
    }

    public void ApplyChange(Vector3 amount)
    {
        value += amount;
    }

    public void ApplyChange(SO_Vector3 so)
    {
        value += so.value;
    }
}

[CreateAssetMenu(menuName = "SOVariables/SO_Vector4")]
public class SO_Vector4 : ScriptableObject
{
    public Vector4 value;

    public void SetValue(Vector4 newValue)
    {
        value = newValue;
    }

    public void SetValue(SO_Vector4 so)
    {
        value = so.value;
    }

    public void ApplyChange(Vector4 vec)
    {
        value += vec;
    }

    public void ApplyChange(SO_Vector4 so)
    {
        value += so.value;
    }
}
