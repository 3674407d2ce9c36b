/*
 * Spins this object 90 degrees about z every half second while it is enabled, restarting the
 * coroutine on each enable.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour
{
    Coroutine rotateRoutine;

    void OnEnable()
    {
        rotateRoutine = StartCoroutine(RotateNow());
    }

    void OnDisable()
    {
        // Null when never started or already stopped.
        if (rotateRoutine != null)
        {
            StopCoroutine(rotateRoutine);
            rotateRoutine = null;
        }
    }

    public IEnumerator RotateNow()
    {
        while (true)
        {
            gameObject.transform.Rotate(Vector3.forward, 90f);
            yield return new WaitForSeconds(0.5f);
        }

    }
}
