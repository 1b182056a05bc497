/*
 * Turns this object about its local z axis to follow the heading of the current plane. Update does
 * nothing until SwitchPlane has fetched the PlaneMovement from settings.target.
 */
using UnityEngine;





[System.Serializable]
public class DirectionScript : MonoBehaviour
{
    private PlaneMovement planeMovement;
    public Settings settings;

    public float offset = 180;

    public void SwitchPlane()
    {
        planeMovement = (PlaneMovement)settings.target.gameObject.GetComponent("PlaneMovement");

    }

    // Update is called once per frame
    public void Update () 
    {
        if (planeMovement != null)
        {
            // For example, rotationy 30 with offset 180 gives z = 150.
            float angleY = -planeMovement.rotationy + offset;

            // Only the z Euler angle is replaced; x and y are kept.
            Quaternion localRotation = transform.localRotation;
            Vector3 eulerAngles = localRotation.eulerAngles;
            eulerAngles.z = angleY;
            localRotation.eulerAngles = eulerAngles;
            transform.localRotation = localRotation;
        }
    }
}
