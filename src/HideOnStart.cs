/*
 * Deactivates its GameObject after waiting one frame from Start.
 */
using System.Collections;
using UnityEngine;

public class HideOnStart : MonoBehaviour
{
    protected IEnumerator Start()
    {
        yield return null;
        gameObject.SetActive(false);
    }
}
