/*
 * Every frame moves the material's _BurnAmount back and forth by 0.005 between about 0 and 1,
 * while slowly rotating the object.
 */
using UnityEngine;

public class BurnModification : MonoBehaviour
{
    float i = 0;
    float mod = 0.005f;

    void Update()
    {
        if (i > 1)
        {
            mod *= -1;

        }
        if (i < 0)
        {
            mod *= -1;
        }
        i += mod;
        this.renderer.material.SetFloat("_BurnAmount", i);
        this.transform.Rotate(0.2f, 0.5f, 1);
    }
}
