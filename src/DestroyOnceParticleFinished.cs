using UnityEngine;

public class DestroyOnceParticleFinished : MonoBehaviour {
    ParticleSystem particleSys;
    // Start is called before the first frame update
    void Start() {
        particleSys = GetComponent<ParticleSystem>();

    }

    // Update is called once per frame
    void Update() {
        // IsAlive includes child systems by default, so children finishing also counts.
        if (!particleSys.IsAlive()) {
            Destroy(gameObject);
        }
    }
}
