/*
 * When this skeleton is disabled while its animator is in the DIE state, it leaves a bones copy at
 * the same position and rotation. For an object named SkeletonTwo, the copy shows Sword2 and hides
 * Sword1 and Shield. The copy is destroyed after 3 seconds.
 */
using UnityEngine;

public class Skeleton : MonoBehaviour {
    private AnimalAnimator animalAnimator;
    public GameObject bones;

    void Start() {
        animalAnimator = GetComponent<AnimalAnimator>();
    }

    void OnDisable() {
        if (animalAnimator != null && animalAnimator.animState == AnimalAnimator.AnimState.DIE) {
            GameObject go = Instantiate(bones, transform.position, transform.rotation);
            go.SetActive(true);
            if (transform.name == "SkeletonTwo") {
                go.transform.Find("Sword2").gameObject.SetActive(true);
                go.transform.Find("Sword1").gameObject.SetActive(false);
                go.transform.Find("Shield").gameObject.SetActive(false);
            }
            Destroy(go, 3f);
        }
    }
}
