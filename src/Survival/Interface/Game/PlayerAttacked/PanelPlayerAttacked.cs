/*
 * Flashes a hit marker at a random offset for each EventPlayerAttacked. Markers are clones of
 * template kept in a pool: an inactive clone is reused, and a new clone is made only when all of
 * them are active. Each clone deactivates itself when its fade ends, which returns it to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.PlayerAttacked {

    public class PanelPlayerAttacked : MonoBehaviour {
        public PanelPlayerAttackedImage template;

        private List<PanelPlayerAttackedImage> listTemplate = new List<PanelPlayerAttackedImage> ();

        void Start () {
            Events.instance.AddListener<EventPlayerAttacked> (ActionPlayerAttacked);
        }

        void OnDestroy () {
            Events.instance.RemoveListener<EventPlayerAttacked> (ActionPlayerAttacked);
        }

        private void ActionPlayerAttacked (EventPlayerAttacked res) {
            PlayerAttacked();
        }

        private void PlayerAttacked () {
            PanelPlayerAttackedImage image =  GetTemplate ();
            // The integer Random.Range excludes its maximum, so each axis lands between -100 and
            // 99.
            image.rect.anchoredPosition = new Vector2(Random.Range(-100, 100), Random.Range(-100, 100));
            image.Show ();
        }

        private PanelPlayerAttackedImage GetTemplate () {
            foreach (var item in listTemplate) {
                if (!item.gameObject.activeSelf) {
                    return item;
                }
            }

            GameObject child = Instantiate (template.gameObject);
            // The world position is copied before SetParent and the local scale after it, so the
            // clone overlaps and matches the template under the same parent.
            child.transform.position = template.transform.position;
            child.transform.SetParent (template.transform.parent);
            child.transform.localScale = template.transform.localScale;
            PanelPlayerAttackedImage image = child.GetComponent<PanelPlayerAttackedImage> ();
            listTemplate.Add (image);
            return image;
        }
    }
}
