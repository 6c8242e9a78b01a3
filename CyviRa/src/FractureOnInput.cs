/*
 * On the frame Key goes down, triggers the fracture of this object's FractureGeometry, skipping it
 * if the component is absent.
 */
using UnityEngine;
using DinoFracture;

[RequireComponent(typeof(FractureGeometry))]
public class FractureOnInput : MonoBehaviour {

    public KeyCode Key;
	
	void Update ()
    {
        if (Input.GetKeyDown(Key))
        {
            var fractureGeometry = GetComponent<FractureGeometry>();

            if (fractureGeometry != null)
                fractureGeometry.ActivateFracture();

        }
    }
}
