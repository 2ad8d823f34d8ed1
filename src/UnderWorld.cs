/*
 * When a collider tagged PlayerThis enters, this casts a ray down from 1000 units above it. It
 * then walks the hits until a Map hit lies more than 10 units away, with the distance truncated to
 * an integer, so 10.9 counts as 10.
 */
using UnityEngine;

public class UnderWorld : MonoBehaviour
{
    void OnTriggerEnter(Collider c)
    {
        if (c.gameObject.tag.CompareTo("PlayerThis") == 0)
        {
            Ray ray = new Ray(c.transform.position + (Vector3.up * 1000), Vector3.down);
            RaycastHit[] hits = Physics.RaycastAll(ray);
            foreach (RaycastHit h in hits)
            {
                if (h.collider.tag.CompareTo("Map") == 0)
                {
                    float dist = Vector3.Distance(h.point, c.transform.position);
                    if ((int)dist > 10)
                    {
                        break;
                    }
                }
            }
        }
    }
}
