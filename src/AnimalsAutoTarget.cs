/*
 * Keeps a list of transforms whose tag appears in Targets, which defaults to Player, as they enter
 * or leave this object's trigger collider. GetTaret returns the nearest active entry. The list is
 * emptied when the player dies and when the owner calls Clear. SetRadius resizes the
 * SphereCollider, if there is one, so the trigger matches a detection range.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimalsAutoTarget : MonoBehaviour {
    private ResourcesTemplate resource;
    private Transform thisTransform;
    public List<Transform> Resources = new List<Transform>();
    public string[] Targets = {"Player"};

    void Start() {
        thisTransform = transform;
        Events.instance.AddListener<EventPlayerDie>(ActionPlayerDie);
    }

    void OnDestroy() {
        Events.instance.RemoveListener<EventPlayerDie>(ActionPlayerDie);
    }

    void ActionPlayerDie(EventPlayerDie res) {
        Resources.Clear();
    }

    void OnTriggerEnter(Collider col) {
        if (col.tag.CompareTo("Untagged") == 0) {
            return;
        }
        Transform tr = col.transform;
        for (int i = 0; i < Targets.Length; i++) {
            // Each transform is added at most once, even if it has several matching tags or
            // colliders.
            if (tr.tag.CompareTo(Targets[i]) == 0 && !Resources.Contains(tr)) {
                Resources.Add(tr);
                return;
            }
        }
    }

    void OnTriggerExit(Collider col) {
        if (col.tag == "Untagged") {
            return;
        }
        Transform tr = col.transform;
        if (Resources.Contains(tr)) {
            Resources.Remove(tr);
        }
    }

    /// <summary>
    /// Walks the list once, removing destroyed or inactive entries in place; i-- revisits the index
    /// that shifted down. Removal always happens at or after the best index found so far, so n
    /// stays valid. It returns null only when pruning has emptied the list.
    /// </summary>
    public Transform GetTaret() {
        if (Resources.Count <= 0) {
            return null;
        }
        float maxDist = float.MaxValue;
        int n = 0;
        Vector3 pos;
        float dist;
        for (int i = 0; i < Resources.Count; i++) {
            if (Resources[i] == null || Resources[i].gameObject.activeSelf == false) {
                Resources.RemoveAt(i);
                i--;
                continue;
            }
            pos  = Resources[i].position;
            dist = (thisTransform.position - pos).sqrMagnitude;
            if (dist < maxDist) {
                n       = i;
                maxDist = dist;
            }
        }
        if (Resources.Count <= 0) {
            return null;
        }
        return Resources[n];
    }

    public void Remove(Transform resource) {
        if (resource != null) {
            Resources.Remove(resource);
        }
    }

    public void SetRadius(float r) {
        SphereCollider c = GetComponent<SphereCollider>();
        if (c != null) {
            c.radius = r;
        }
    }

    public void Clear() {
        Resources.Clear();
    }
}
