/*
 * Each frame, Update pins the camera's z position to 100 plus Zoom and keeps x and y. An on-screen
 * slider drawn in OnGUI changes Zoom.
 */
using UnityEngine;
using DG.Tweening;

public class CameraZoom : MonoBehaviour
{

    public float Zoom;

    private Vector3 destination;
    private bool move;

    void Update()
    {

        this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 100 + Zoom);
    }

    public void CamZoom(Vector3 positionToZoom, float Zoom, float Duration)
    {
        
    }

    //To Adjust Zoomfactor
    void OnGUI()
    {
        GUI.Label(new Rect(5, 5, 100, 40), "Zoom");
        // The slider limits Zoom to 0–200, so z stays between 100 and 300.
        Zoom = GUI.HorizontalSlider(new Rect(5, 45, 100, 10), Zoom, 0, 200);
    }
}
