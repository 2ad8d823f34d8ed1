/*
 * Base for objects that carry a type id and a unique id. It offers empty spawn and despawn hooks,
 * plus Hide and Show. Both stop this object's coroutines before changing its active state, and
 * Show also turns its colliders back on.
 */
using UnityEngine;

public class UniqueObject : MonoBehaviour
{
    public const float TIME_DELTA = 0.1f;

    public int typeId;
    public int uniqueId;

    public virtual void SpawnObject()
    {

    }

    public virtual void DespawnObject()
    {

    }

    public virtual void Hide()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    public virtual void Show()
    {
        StopAllCoroutines();
        gameObject.SetActive(true);
        SetCollider(true);
    }

    /// <summary>
    /// Sets enabled on every collider on this object and on its children to the same value.
    /// </summary>
    protected void SetCollider(bool value)
    {
        Collider[] colliders;
        colliders = GetComponents<Collider>();
        foreach (Collider c in colliders)
        {
            c.enabled = value;
        }
        colliders = GetComponentsInChildren<Collider>();
        foreach (Collider c in colliders)
        {
            c.enabled = value;
        }
    }

}
