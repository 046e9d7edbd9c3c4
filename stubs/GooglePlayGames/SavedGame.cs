// Stands in for Google Play Games' saved games: each saved game is a file under persistentDataPath/savedgames;
// another device's copy of a save is a file beside it named like it plus ".other".
using System;
using System.IO;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus
    {
        Success,
        TimeoutError,
        InternalError,
        AuthenticationError,
        BadInputError
    }

    /// <summary>
    /// Called on opening a save when another device's copy waits beside it: original is this save,
    /// unmerged the other copy.
    /// </summary>
    public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);

    public interface IConflictResolver
    {
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
    }

    public interface ISavedGameMetadata
    {
        /// <summary>
        /// Only Filename here; the plugin's metadata also gives Description, TotalTimePlayed and
        /// LastModifiedTimestamp.
        /// </summary>
        string Filename { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        public class Builder
        {
            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate();
            }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict, ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    internal class SavedGameMetadata : ISavedGameMetadata
    {
        public SavedGameMetadata(string filename)
        {
            Filename = filename;
        }

        public string Filename { get; private set; }

        public string Path
        {
            get { return System.IO.Path.Combine(Application.persistentDataPath, "savedgames", Filename); }
        }
    }

    /// <summary>
    /// Calls back right away.
    /// </summary>
    internal class LocalSavedGameClient : ISavedGameClient
    {
        /// <summary>
        /// A conflict keeps the copy the resolver chose as the save, and the other copy is gone.
        /// </summary>
        public void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict, ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            SavedGameMetadata save = new SavedGameMetadata(filename), other = new SavedGameMetadata(filename);
            string otherPath = save.Path + ".other";
            if (File.Exists(otherPath))
            {
                Resolver resolver = new Resolver();
                // Both copies' bytes are passed whatever prefetchDataOnConflict says; the plugin
                // passes null data when it is false.
                conflictCallback(resolver, save, File.Exists(save.Path) ? File.ReadAllBytes(save.Path) : null, other, File.ReadAllBytes(otherPath));
                if (resolver.Chosen == other)
                {
                    File.Copy(otherPath, save.Path, true);
                }
                File.Delete(otherPath);
            }
            // Always reports Success, unlike the plugin, which can report timeout, authentication
            // or internal errors.
            completedCallback(SavedGameRequestStatus.Success, save);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            string path = ((SavedGameMetadata)metadata).Path;
            completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            string path = ((SavedGameMetadata)metadata).Path;
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            // updateForMetadata is ignored; the plugin would apply its description, played time
            // and cover image.
            File.WriteAllBytes(path, updatedBinaryData);
            callback(SavedGameRequestStatus.Success, metadata);
        }
    }

    internal class Resolver : IConflictResolver
    {
        public ISavedGameMetadata Chosen;

        public void ChooseMetadata(ISavedGameMetadata chosenMetadata)
        {
            Chosen = chosenMetadata;
        }
    }
}
