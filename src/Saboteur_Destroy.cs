/*
 * Burns away this object's UI Image by raising the material's _BurnAmount from 0 to 1 over the
 * given time, then destroys the object and invokes the callback. Init must run before burning
 * starts, because Update uses the cached material.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Saboteur_Destroy : MonoBehaviour {
    Material material;
    Action callback;
    float time;
    float runningTime;
    bool burn = false;
    public void StartDestroy(float time, Action callback) {
        this.time = time;
        this.callback = callback;
        runningTime = 0;
        burn = true;
    }

    void Update() {
        if (burn) {
            runningTime += Time.deltaTime;
            // Progress is elapsed time over total time; for example, 0.5 seconds into a 2-second
            // burn gives 0.25.
            float p = runningTime / time;
            material.SetFloat("_BurnAmount", p);
            if (p >= 1) {
                burn = false;
                Destroy(gameObject);
                if (callback != null)
                    callback.Invoke();
            }
        }
    }

    internal void Init() {
        if (material == null) {
            material = GetComponent<Image>().material;
            material.EnableKeyword("_BurnAmount");
            material.SetFloat("_BurnAmount", 0);
        }
    }
}
