/*
 * Collects interactable transforms inside a trigger collider and returns the nearest one in front
 * of the owner. Entry accepts any tag that resolves to a resource template, a fixed set of other
 * tags, and House objects only when they carry a PlayerChest. Exit removes by transform, whatever
 * the tag.
 */
using System.Collections.Generic;
using UnityEngine;

public class AutoTarget : MonoBehaviour {
    private ResourcesTemplate resource;
    private Transform thisTransform;
    public List<Transform> Resources = new List<Transform>();

    void Start() {
        thisTransform = transform;
    }

    void OnTriggerEnter(Collider col) {
        if (col.tag.CompareTo("Untagged") == 0) {
            return;
        }
        Transform tr = col.transform;
        // The last looked-up template is stored in the resource field; only its null check decides
        // whether the transform is added.
        resource = ParseObjects.instance.resources.GetResource(tr.tag);
        if (resource != null && !Resources.Contains(tr)) {
            Resources.Add(tr);
            return;
        }

        if (tr.tag.CompareTo("Animals") == 0 && !Resources.Contains(tr)) {
            Resources.Add(tr);
            return;
        }

        if (tr.tag.CompareTo("AltarController") == 0 && !Resources.Contains(tr)) {
            Resources.Add(tr);
            return;
        }

        if (tr.tag.CompareTo("DropboxController") == 0 && !Resources.Contains(tr)) {
            Resources.Add(tr);
            return;
        }

        if (tr.tag.CompareTo("LootChest") == 0 && !Resources.Contains(tr)) {
            Resources.Add(tr);
            return;
        }
        if (tr.tag.CompareTo("SavePoint") == 0 && !Resources.Contains(tr)) {
            Resources.Add(tr);
            return;
        }
        if (tr.tag.CompareTo("House") == 0 && !Resources.Contains(tr)) {
            if (tr.GetComponent<PlayerChest>()) {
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
    /// Skips entries more than 60 degrees off the owner's forward direction, so something directly
    /// behind (180 degrees) is never chosen. It returns null when no entry lies inside that cone,
    /// even if the list is not empty. Invalid entries are pruned in the same pass.
    /// </summary>
    public Transform GetResource() {
        if (Resources.Count <= 0) {
            return null;
        }
        float maxDist = float.MaxValue;
        int n = -1;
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
            if (dist >= maxDist || Vector3.Angle(thisTransform.forward, pos-thisTransform.position) > 60f) {
                continue;
            }
            n       = i;
            maxDist = dist;
        }
        if (n < 0) {
            return null;
        }
        return Resources[n];
    }

    public void RemoveResource(Transform resource) {
        if (resource != null) {
            Resources.Remove(resource);
        }
    }
}
