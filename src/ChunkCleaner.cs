/*
 * Destroys every GameObject in chunks, skipping entries already null or destroyed, then empties
 * the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChunkCleaner : SingletonMonoBehaviour<ChunkCleaner> {

	public List<GameObject> chunks;

	public void Clean () {
		for (int i = 0; i < chunks.Count; i++) {
			if(chunks[i] != null) {
				Destroy(chunks[i]);
			}
		}

		chunks.Clear();
	}
}
