using UnityEngine;

public class RovingTarget : MonoBehaviour
{
    public float Range = 100f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Scaling by deltaTime makes a jump more likely on short frames; at 60 fps a jump needs a
        // roll under about 0.006.
        if (Random.Range(0f,1f) * Time.deltaTime < 0.0001f)
        {
            transform.position = new Vector3(Random.Range(-Range, Range), 0f, Random.Range(-Range, Range));
        }
    }
}
