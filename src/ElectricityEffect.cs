/*
 * Animates an electric effect on the "light" and "electricity" children, which Start finds. Each
 * frame the light child pulses in scale with a sine of time. Every fifth frame the electricity
 * child gets a new random whole-degree z rotation, different from the previous one, and a scale
 * pulse twice as deep.
 */
using System;
using UnityEngine;

public class ElectricityEffect : MonoBehaviour
{
    

    Transform lightTr;
    Transform elecTr;




    Vector3 elecRots;

    int counter;
    float lastRad;

    float q;

    bool triggered = true;

    /// <summary>
    /// Sets the scale amplitude: light stays between 0.95 and 1.05, and electricity between 0.9 and
    /// 1.1.
    /// </summary>
    float extent = 0.05f;

    // Use this for initialization
    void Start()
    {
        lightTr = transform.FindChild("light");
        elecTr = transform.FindChild("electricity");
    }

    // Update is called once per frame
    void Update()
    {
        if (triggered)
        {
            float result = Mathf.Sin(Time.time * 8f);

            lightTr.localScale = Vector3.one * (1f + result * extent);
            counter++;


            if (counter >= 5)
            {
                counter = 0;
                q = lastRad;
                while (lastRad == q)
                {
                    q = UnityEngine.Random.Range(0, 360);
                }

                elecRots.z = q;
                elecTr.localRotation = Quaternion.Euler(elecRots);

                elecTr.localScale = Vector3.one * (1f + result * extent * 2f);

                lastRad = q;
            }
        }
    }
}
