using UnityEngine;

/// <summary>
/// Lives only while its AudioSource plays, then destroys its own GameObject; the source must
/// already be playing by the first Update.
/// </summary>
public class AudioController : MonoBehaviour
{
    private AudioSource audioSource;
    // Use this for initialization
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }
    // Update is called once per frame
    void Update()
    {
        if(audioSource.isPlaying == false)
        {
            Destroy(gameObject);
        }
    }
}
