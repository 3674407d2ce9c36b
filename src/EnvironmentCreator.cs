/*
 * Lays out patches along x at roadPatchSize spacing, one slot per index: usually a road between
 * two floor patches at z ±20, sometimes a three-slot intersection group.
 */
using UnityEngine;

public class EnvironmentCreator : MonoBehaviour
{
    [SerializeField]
    float roadPatchSize;

    [SerializeField]
    GameObject roadPatch;

    [SerializeField]
    GameObject intersectionPatch;

    [SerializeField]
    GameObject floorPatch;

    [SerializeField]
    int numberOfRoad = 10;

    /// <summary>
    /// Runs from the component's context menu in the editor.
    /// </summary>
    [ContextMenu("Create Road")]
    public void CreateRoads()
    {
        for (int i = 0; i < numberOfRoad; i++)
        {
            // Range(1, 10) on ints yields 1 to 9, so 1 to 6 picks a road slot: 6 chances in 9.
            if (UnityEngine.Random.Range(1, 10) < 7)
            {
                Instantiate(floorPatch, new Vector3(roadPatchSize * i, 0, -20), Quaternion.identity);

                Instantiate(roadPatch, new Vector3(roadPatchSize * i, 0, 0), Quaternion.identity);

                Instantiate(floorPatch, new Vector3(roadPatchSize * i, 0, 20), Quaternion.identity);
            }
            else
            {
                Instantiate(floorPatch, new Vector3(roadPatchSize * i, 0, -20), Quaternion.identity);

                Instantiate(floorPatch, new Vector3(roadPatchSize * i, 0, 20), Quaternion.identity);

                // Bumping i here makes the group fill slots i to i+2; the loop's own increment
                // then continues after them.
                i++;
                Instantiate(intersectionPatch, new Vector3(roadPatchSize * i, 0, 0), Quaternion.identity);

                i++;
                Instantiate(floorPatch, new Vector3(roadPatchSize * i, 0, -20), Quaternion.identity);
                Instantiate(floorPatch, new Vector3(roadPatchSize * i, 0, 20), Quaternion.identity);

            }


        }
    }
}
