/*
 * Stacks a random sequence of middle-block prefabs on this object and tops it with a roof. Start
 * creates a new parent GameObject and groups the object and all blocks under it.
 */
using UnityEngine;

// Generates buildings using prefabs.
public class Buildingcreation : MonoBehaviour
{
    [SerializeField] GameObject topBlock;
    [Range(2, 100)][SerializeField] int numberOfMiddleBlocks = 2;  
    [SerializeField] GameObject[] middleBlocks;
    GameObject parent;

    void Start()
    {
        parent = new GameObject("Building");
        transform.SetParent(parent.transform);
        GenerateBuilding(transform.position);
    }

    private void GenerateBuilding(Vector3 spawnPosition)
    {
        //Create the blocks.
        GameObject prevBlock = this.gameObject;

        // Runs numberOfMiddleBlocks times, at least 2 given the inspector range, and picks a
        // prefab at random each time.
        for (int k = 1; k <= numberOfMiddleBlocks; k++)
        {
            //Spawn a middle part and position it.
            GameObject midBlock = Instantiate(middleBlocks[Random.Range(0, middleBlocks.Length)]);

            // Places each block one collider height above the previous one along that block's up
            // axis; extents.y times 2 is the full bounds height, e.g. a 3-unit block puts the next
            // one 3 units higher.
            midBlock.transform.localPosition = prevBlock.transform.localPosition + prevBlock.transform.up * prevBlock.GetComponent<Collider>().bounds.extents.y * 2;

            prevBlock = midBlock;

            midBlock.transform.SetParent(parent.transform);
        }

        // Spawn the roof of the building.
        GameObject roof = Instantiate(topBlock);
        roof.transform.position = prevBlock.transform.localPosition + prevBlock.transform.up * prevBlock.GetComponent<Collider>().bounds.extents.y * 2;
        roof.transform.SetParent(parent.transform);
    }
}
