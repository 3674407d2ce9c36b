/*
 * Shifts the parent ahead along z whenever a Spawner-tagged collider leaves this trigger.
 */
using UnityEngine;

public class EnvPatcher: MonoBehaviour
{
    public void OnTriggerExit(Collider col)
    {
        if (col.gameObject.tag.Equals("Spawner"))
        {
            // Defaults advance z by 440 × 2 = 880; x and y are reset, not kept.
            transform.parent.transform.position = new Vector3(0, -4.7f, transform.parent.transform.position.z + size * numberOfPatches);
        }
    }

    [SerializeField]
    float size = 440;

    [SerializeField]
    int numberOfPatches = 2;
}
