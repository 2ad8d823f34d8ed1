/*
 * Links a spawned world object to its AnimalController. On Start it loads the NPC template for its
 * typeId and passes it to the controller. Spawning or showing the object reactivates it and puts
 * the animal into idle. Despawning plays death first and deactivates the object after the
 * template's delay.
 */
using UnityEngine;

public class AnimalObject : UniqueObject {
    public NPCTemplate template;
    private AnimalController animalController;

    public void Start() {
        template = ParseObjects.instance.npcs.GetTemplate(typeId);
        animalController = GetComponent<AnimalController>();
        animalController.SetTemplate(template);
    }

    /// <summary>
    /// The controller is null until Start has run, so an early spawn only activates the object.
    /// </summary>
    public override void SpawnObject() {
        base.SpawnObject();
        gameObject.SetActive(true);
        SetCollider(true);
        if (animalController != null) {
            animalController.SetIdle();
        }
    }

    public override void Show() {
        StopAllCoroutines();
        gameObject.SetActive(true);
        SetCollider(true);
        if (animalController != null) {
            animalController.SetIdle();
        }
    }

    public override void DespawnObject() {
        base.DespawnObject();
        Debug.Log("Despawn " + typeId + " " + uniqueId);
        SetCollider(false);
        if (animalController != null) {
            animalController.SetDie();
        }
        if (template != null) {
            // Deactivation is scheduled by method name through Invoke. A missing template falls
            // back to a 1 s delay.
            Invoke("Despawn", template.properties.despawn_delay);
        } else {
            Invoke("Despawn", 1f);
        }
    }

    void Despawn() {
        if (typeId == 101 || typeId == 102) {
            WorldEvents.ShowRateUs();
        }

        gameObject.SetActive(false);
    }
}
