/*
 * Builds a square matrix of rounded distances between every pair of islands and prints it once at
 * Start, formatted as a nested bracketed list ending in ";". Entries on the diagonal, and any
 * entry involving a null island, are 0. An empty array prints "[];".
 */
using UnityEngine;

[System.Serializable]
public class ComputeDistances : MonoBehaviour {

    public GameObject[] islands;

    // Use this for initialization
    public void Start () {

        bool firstRow = true;
        // Starting from null still works, because C# string concatenation treats null as an empty
        // string.
        string multi = null;
        multi += "[";
        foreach(GameObject target in islands)
        {
            //Ad seperator if not first row
            if (firstRow == true) firstRow = false;
            else multi += ",";

            multi += "[";

                bool firstColumn = true;
                foreach (GameObject destination in islands)
                {
                    //Ad seperator if not first column
                    if (firstColumn == true) firstColumn = false;
                    else multi += ",";

                    if (target == null || destination == null)
                        multi += "0";
                    else if (target != destination)
                    {
                        float distanceBetween = Vector3.Distance(target.transform.position, destination.transform.position);
                        // Distances are in hundreds of units, so 1234 becomes 12.34 and is rounded
                        // to 12.
                        distanceBetween /= 100;
                        distanceBetween = Mathf.Round(distanceBetween);
                        multi += distanceBetween;
                    }
                    else
                        multi += "0";
                }
            multi += "]";
        }
        multi += "];";
        print("\n\n"+multi+"\n\n");
    }
}
