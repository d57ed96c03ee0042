using System;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.DebugLog;
 
/// <summary>
/// Manages all players (including main players and remote players).
/// </summary>
public static class PlayerManager
{
	/// <summary>
	/// Contains all players of the game 
	/// </summary>
	private static Dictionary<int, Player> allPlayersById;
 
	/// <summary>
	/// Static constructor used to initialise fields.
	/// </summary>
	static PlayerManager()
	{
		allPlayersById = new Dictionary<int, Player>();
	}
 
	/// <summary>
	/// Adds a player to this class.
	/// </summary>
	/// <param name="player">The player to add.</param>
	public static void AddPlayer(Player player)
	{
		// Id 0 is rejected.
		if (player.ID == 0)
		{
			DebugLog.Error("PlayerId = 0 is not allowed");
			return;
		}
		// Removing first means re-adding an id replaces the old entry instead of making Add throw.
		if (allPlayersById.Remove(player.ID))
		{
			DebugLog.Warn("Player with id " + player.ID + " already added to the player manager; removedn old entry.");
		}
		allPlayersById.Add(player.ID, player);
	}
 
	/// <summary>
	/// Removes a player from this class.
	/// </summary>
	/// <param name="playerId">
	/// The id of the player to remove.
	/// </param>
	public static void RemovePlayer(int playerId)
	{
		if (allPlayersById == null)
		{
			DebugLog.Error("allPlayersById is not initialised!");
			return;
		}
		if (!allPlayersById.ContainsKey(playerId))
		{
			DebugLog.Error("Try to remove a player " + playerId + " I couldn't find.");
			return;
		}
 
		DebugLog.Info("Remove player " + playerId + " from player manager");
 
		try
		{
			Player player = allPlayersById[playerId];
			// The entry is removed before the racer is destroyed, so it stays removed even if
			// destruction throws; the exception is logged.
			allPlayersById.Remove(playerId);
 
			// Racers are destroyed only on a client, never for the main player, and only when a
			// racer object exists.
			if (Game.Instance.IsClient && playerId != Game.Instance.MainPlayer.ID && player.PlayerRacer != null && player.PlayerRacer.RacerGameObject != null)
			{
				player.DestroyRacer();
			}
		}
		catch (Exception ex)
		{
			DebugLog.Error("Could not remove player", ex);
		}
	}
 
	public static void RemovePlayer(Player player)
	{
		RemovePlayer(player.ID);
	}
 
	public static Player GetPlayer(int playerId)
	{
		if (allPlayersById.ContainsKey(playerId))
		{
			return allPlayersById[playerId];
		}
		return null;
	}
 
	public static int GetPlayerCount()
	{
		return allPlayersById.Count;
	}
 
	public static void CleanupAfterClientDisconnect(int mainPlayerId)
	{
		if (Game.Instance.IsServer)
		{
			return;
		}
 
		// Keys are copied because RemovePlayer changes the dictionary during the loop. The main
		// player is kept.
		int[] ids = new int[allPlayersById.Count];
		allPlayersById.Keys.CopyTo(ids, 0);
 
		foreach (int id in ids)
		{
			if (id == mainPlayerId)
			{
				continue;
			}
 
			RemovePlayer(id);
		}
 
		ids = null;
	}
}
