using UnityEngine;

/// <summary>
/// The sound object that BaseManager.RequestAudioSource makes under a parent. Unless permanent,
/// it removes itself lifetime seconds after it was made, time enough for its one hit to play.
/// </summary>
public class SoundHit : MonoBehaviour
{
    public AudioSource audioS;
    public float lifetime = 3f;
    [HideInInspector] public bool permanent;

    void Awake()
    {
        if (audioS == null)
        {
            audioS = GetComponent<AudioSource>();
        }
    }

    /// <summary>
    /// Start runs after RequestAudioSource has set permanent.
    /// </summary>
    void Start()
    {
        if (!permanent)
        {
            Destroy(gameObject, lifetime);
        }
    }
}
