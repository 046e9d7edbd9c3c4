using UnityEngine;

/// <summary>
/// Lays the level out ahead of the character, one chunk every chunkLength units, and moves it back
/// by the distance flown; the chunks go to ChunkCleaner, which removes them.
/// </summary>
public class ChunkSpawner : SingletonMonoBehaviour<ChunkSpawner>
{
    [SerializeField] private GameObject[] chunkPrefabs;
    [SerializeField] private GameObject candyChunkPrefab;
    [SerializeField] private float chunkLength = 20f;
    [SerializeField] private int chunksAhead = 2;

    /// <summary>
    /// The next chunk is a candy chunk.
    /// </summary>
    public bool isCandyChunk;

    private int spawned;

    /// <summary>
    /// Starts the layout again from the beginning of the level; true also removes the old chunks.
    /// </summary>
    public void ResetGeneration(bool removeOldChunks)
    {
        if (removeOldChunks)
        {
            ChunkCleaner.Instance.Clean();
        }
        spawned = 0;
    }

    void Update()
    {
        if (GameManager.Instance.CurrentGameState != GameState.Game || chunkPrefabs.Length == 0)
        {
            return;
        }
        float reach = LevelManager.Instance.Character.Distance + chunkLength * chunksAhead;
        transform.localPosition = new Vector3(-LevelManager.Instance.Character.Distance, 0f, 0f);
        while (spawned * chunkLength < reach)
        {
            GameObject prefab = isCandyChunk && candyChunkPrefab != null ? candyChunkPrefab : chunkPrefabs[Random.Range(0, chunkPrefabs.Length)];
            isCandyChunk = false;
            GameObject chunk = Instantiate(prefab, transform);
            chunk.transform.localPosition = new Vector3(spawned * chunkLength, 0f, 0f);
            ChunkCleaner.Instance.chunks.Add(chunk);
            spawned++;
        }
    }
}
