/*
 * Holds back emission on every particle system on this object and its children for the first
 * frame, then re-enables and restarts them together.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour {

    private ParticleSystem[] systems;

    private void Awake()
    {
        systems = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in systems) {
            ps.enableEmission = false;
        }
        StartCoroutine("WaitFrame");
    }

    private IEnumerator WaitFrame()
    {
        // Yielding null resumes one frame later.
        yield return null;
        foreach (ParticleSystem ps in systems) {
            ps.enableEmission = true;
            ps.Play (true);
        }
    }
}
