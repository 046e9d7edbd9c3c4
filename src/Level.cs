using UnityEngine;

/// <summary>
/// The level the character flies through.
/// </summary>
public class Level : MonoBehaviour
{
    [SerializeField] private ChunkSpawner currentChunkSpawner;

    public ChunkSpawner CurrentChunkSpawner
    {
        get { return currentChunkSpawner; }
    }
}
