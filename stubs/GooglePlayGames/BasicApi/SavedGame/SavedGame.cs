// Stand-in for the Google Play Games service's cloud saves: saved games keep their bytes in memory by
// name, for the signed-in player, and outlive a restart of the app as the cloud does. Callbacks run
// at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus
    {
        Success = 1,
        TimeoutError = -1,
        InternalError = -2,
        AuthenticationError = -3,
        BadInputError = -4
    }

    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime
    }

    /// <summary>
    /// Only the filename and the time played are exposed in this stub. Play Games metadata also
    /// carries IsOpen, Description, LastModifiedTimestamp and more.
    /// </summary>
    public interface ISavedGameMetadata
    {
        string Filename { get; }
        TimeSpan TotalTimePlayed { get; }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);
    }

    public class SavedGameMetadataUpdate
    {
        internal TimeSpan? playedTime;
        internal string description;

        public class Builder
        {
            private readonly SavedGameMetadataUpdate update = new SavedGameMetadataUpdate();

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                update.playedTime = newPlayedTime;
                return this;
            }

            public Builder WithUpdatedDescription(string description)
            {
                update.description = description;
                return this;
            }

            public SavedGameMetadataUpdate Build() => update;
        }
    }

    internal class SavedGameMetadata : ISavedGameMetadata
    {
        public string Filename { get; set; }
        public TimeSpan TotalTimePlayed { get; set; }
        public string Description { get; set; }
        public byte[] Data { get; set; } = new byte[0];

        public SavedGameMetadata Copy() => (SavedGameMetadata)MemberwiseClone();
    }

    /// <summary>Conflicts never arise: there is one copy of each saved game.</summary>
    internal class SavedGameClient : ISavedGameClient
    {
        private static readonly Dictionary<string, SavedGameMetadata> saved = new Dictionary<string, SavedGameMetadata>();

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!Social.localUser.authenticated)
            {
                callback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            if (string.IsNullOrEmpty(filename))
            {
                callback(SavedGameRequestStatus.BadInputError, null);
                return;
            }
            if (!saved.TryGetValue(filename, out var game))
            {
                saved[filename] = game = new SavedGameMetadata { Filename = filename };
            }
            callback(SavedGameRequestStatus.Success, game.Copy());
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            if (!Social.localUser.authenticated)
            {
                completedCallback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            if (metadata == null || !saved.TryGetValue(metadata.Filename, out var game))
            {
                completedCallback(SavedGameRequestStatus.BadInputError, null);
                return;
            }
            completedCallback(SavedGameRequestStatus.Success, (byte[])game.Data.Clone());
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!Social.localUser.authenticated)
            {
                callback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            // Metadata is never marked open or closed in this stub, so any copy whose filename is
            // known can be committed again and again. Play Games accepts only metadata from an
            // open that has not yet been committed, and the metadata it returns from a commit is
            // closed.
            if (metadata == null || updatedBinaryData == null || !saved.TryGetValue(metadata.Filename, out var game))
            {
                callback(SavedGameRequestStatus.BadInputError, null);
                return;
            }
            game.Data = (byte[])updatedBinaryData.Clone();
            if (updateForMetadata.playedTime.HasValue)
            {
                game.TotalTimePlayed = updateForMetadata.playedTime.Value;
            }
            if (updateForMetadata.description != null)
            {
                game.Description = updateForMetadata.description;
            }
            callback(SavedGameRequestStatus.Success, game.Copy());
        }

        public void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback)
        {
            if (!Social.localUser.authenticated)
            {
                callback(SavedGameRequestStatus.AuthenticationError, new List<ISavedGameMetadata>());
                return;
            }
            callback(SavedGameRequestStatus.Success, saved.Values.Select(g => (ISavedGameMetadata)g.Copy()).ToList());
        }
    }
}
