/*
 * Pans the camera over the map from joystick input, inside a fixed rectangle. During the tutorial
 * it moves only in the camera step, and any joystick movement completes that step.
 */
using UnityEngine;

public class BA_CameraMovement : MonoBehaviour
{
    public bool MoveLeft;
    public Joystick JS;
    
    Transform Tr;
    public float Speed = 2;

    // Start is called before the first frame update
    void Start()
    {
        Tr = transform;
    }

    // Update is called once per frame
    void Update()
    {
        if (BA_Tutorial.Instance.TutorialActive)
        {
            if (BA_Tutorial.Instance.TutorialStage != BA_Tutorial.TutorialStages.Tut_CameraControls)
            {
                return;
            }
        }

        // Translate moves along the camera's own axes, so its height can drift. The next line pins
        // it back at 16.
        Tr.Translate(JS.virtualAxes.x * (Time.deltaTime * Speed), 0, JS.virtualAxes.y * (Time.deltaTime * Speed));

        Tr.position = new Vector3(Tr.position.x, 16, Tr.position.z);

        if (BA_Tutorial.Instance.TutorialActive)
        {
            if (BA_Tutorial.Instance.TutorialStage == BA_Tutorial.TutorialStages.Tut_CameraControls)
            {
                if(JS.virtualAxes.x > 0 || JS.virtualAxes.x < 0 || JS.virtualAxes.y > 0 || JS.virtualAxes.y < 0)
                {
                    BA_Tutorial.Instance.NextTutorial();
                }
            }
        }

        

        // Position is kept to z between -50 and 0 and to x between -65 and -20.
        if (Tr.position.z < -50)
        {
            Tr.position = new Vector3(Tr.position.x, Tr.position.y, -50);
        }

        if (Tr.position.z > 0)
        {
            Tr.position = new Vector3(Tr.position.x, Tr.position.y, 0);
        }

        if (Tr.position.x > -20)
        {
            Tr.position = new Vector3(-20, Tr.position.y, Tr.position.z);
        }

        if (Tr.position.x < -65)
        {
            Tr.position = new Vector3(-65, Tr.position.y, Tr.position.z);
        }

    }
}
