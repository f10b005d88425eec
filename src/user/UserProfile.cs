using System;
using System.IO;
using System.Text;
using ni.io.file;
using ni.serialization;

namespace ni.user
{
	/// <summary>
	/// Player profiles saved under Core.APPLICATION_SAVES_PATH: the profiles info file lists the
	/// players and the current one, and each player's keys live in a file of their own. The keys
	/// read and write those of the current player. Every member locks, because the level-won save
	/// runs on the async thread.
	/// </summary>
	public class UserProfile
	{
		private const string PROFILES_INFO_FILE = "userProfilesInfo.txt";
		private const string DEFAULT_PLAYER_NAME = "Player";

		private readonly object myLock = new object();

		/// <summary>
		/// The profiles info as read or created: "currentPlayer" and the "players" array, each
		/// player with "name" and "id" (its file is "player" + id + ".txt").
		/// </summary>
		private JsonSerializer myProfilesInfo;
		private JsonSerializer myPlayer = new JsonSerializer();

		public UserProfile()
		{
		}

		public bool isUserProfilesInfoLoaded()
		{
			lock (myLock)
			{
				return myProfilesInfo != null;
			}
		}

		/// <summary>
		/// Reads the profiles info and the current player's keys. With no info file yet (the first
		/// start) new info is created; a file that is not valid JSON throws.
		/// </summary>
		public void loadUserProfilesInfo()
		{
			lock (myLock)
			{
				string path = getSavePath(PROFILES_INFO_FILE);
				if (!File.Exists(path))
				{
					createUserProfilesInfo();
					return;
				}

				JsonSerializer info = JsonSerializer.create(path, false);
				JsonSerializer.Array players = info.validate() ? info.getArray("players") : null;
				if (players == null || players.size() == 0)
				{
					throw new Exception("Cannot read user profiles info: " + path);
				}

				myProfilesInfo = info;
				loadPlayer(getCurrentPlayerIndex());
			}
		}

		/// <summary>
		/// Starts the profiles afresh with one default player, and saves them.
		/// </summary>
		public void createUserProfilesInfo()
		{
			lock (myLock)
			{
				myProfilesInfo = new JsonSerializer();
				myProfilesInfo.add("currentPlayer", 0);
				JsonSerializer player = myProfilesInfo.addArray("players").addItem();
				player.add("name", DEFAULT_PLAYER_NAME);
				player.add("id", 0);
				myPlayer = new JsonSerializer();
				save(true);
			}
		}

		public int getPlayersCount()
		{
			lock (myLock)
			{
				return myProfilesInfo == null ? 0 : myProfilesInfo.getArray("players").size();
			}
		}

		public string getPlayerName(int playerIndex)
		{
			lock (myLock)
			{
				return myProfilesInfo.getArray("players").getItem(playerIndex).getString("name", string.Empty);
			}
		}

		public int getCurrentPlayerIndex()
		{
			lock (myLock)
			{
				return myProfilesInfo == null ? 0 : myProfilesInfo.getInt("currentPlayer", 0);
			}
		}

		public string getCurrentPlayerName()
		{
			lock (myLock)
			{
				return getPlayerName(getCurrentPlayerIndex());
			}
		}

		/// <summary>
		/// Makes another player current: saves the keys of the one before, reads the new one's
		/// and saves the info with the new current index. The current player stays as it is.
		/// </summary>
		public void setCurrentPlayerIndex(int playerIndex)
		{
			lock (myLock)
			{
				if (playerIndex == getCurrentPlayerIndex())
				{
					return;
				}

				save(false);
				myProfilesInfo.add("currentPlayer", playerIndex);
				loadPlayer(playerIndex);
				saveProfilesInfo();
			}
		}

		/// <summary>
		/// Adds a player with a new id and no keys, saves the info, and returns the player's index.
		/// </summary>
		public int createPlayer(string playerName)
		{
			lock (myLock)
			{
				if (myProfilesInfo == null)
				{
					createUserProfilesInfo();
				}
				JsonSerializer.Array players = myProfilesInfo.getArray("players");
				int id = 0;
				for (int i = 0; i < players.size(); i++)
				{
					id = Math.Max(id, players.getItem(i).getInt("id", 0) + 1);
				}
				JsonSerializer player = players.addItem();
				player.add("name", playerName);
				player.add("id", id);
				saveProfilesInfo();
				return players.size() - 1;
			}
		}

		/// <summary>
		/// Removes a player and its file. The current player stays current (its index shifts down
		/// when an earlier one goes); deleting the current one makes the first player current, and
		/// deleting the last one starts the profiles afresh.
		/// </summary>
		public void deletePlayer(int playerIndex)
		{
			lock (myLock)
			{
				JsonSerializer.Array players = myProfilesInfo.getArray("players");
				int current = getCurrentPlayerIndex();
				string path = getPlayerPath(playerIndex);
				if (File.Exists(path))
				{
					File.Delete(path);
				}
				if (players.size() == 1)
				{
					createUserProfilesInfo();
					return;
				}
				JsonSerializer.Array kept = myProfilesInfo.addArray("players");
				for (int i = 0; i < players.size(); i++)
				{
					if (i != playerIndex)
					{
						JsonSerializer player = kept.addItem();
						player.add("name", players.getItem(i).getString("name", string.Empty));
						player.add("id", players.getItem(i).getInt("id", 0));
					}
				}
				if (current == playerIndex)
				{
					myProfilesInfo.add("currentPlayer", 0);
					loadPlayer(0);
				}
				else if (current > playerIndex)
				{
					myProfilesInfo.add("currentPlayer", current - 1);
				}
				saveProfilesInfo();
			}
		}

		////////////////////////////////////////
		// keys of the current player; a missing key reads as 0, false or null
		////////////////////////////////////////

		public int getInt(string key)
		{
			lock (myLock)
			{
				return myPlayer.getInt(key, 0);
			}
		}

		public void setInt(string key, int value)
		{
			lock (myLock)
			{
				myPlayer.add(key, value);
			}
		}

		public bool getBool(string key)
		{
			return getBool(key, false);
		}

		/// <summary>
		/// defaultValue when the player has no such key.
		/// </summary>
		public bool getBool(string key, bool defaultValue)
		{
			lock (myLock)
			{
				return myPlayer.getBool(key, defaultValue);
			}
		}

		public void setBool(string key, bool value)
		{
			lock (myLock)
			{
				myPlayer.add(key, value);
			}
		}

		public string getString(string key)
		{
			lock (myLock)
			{
				return myPlayer.getString(key, null);
			}
		}

		public void setString(string key, string value)
		{
			lock (myLock)
			{
				myPlayer.add(key, value);
			}
		}

		////////////////////////////////////////
		// saving
		////////////////////////////////////////

		public void save()
		{
			save(false);
		}

		/// <summary>
		/// Writes the current player's keys, and with saveProfilesInfo also the profiles info.
		/// Before the profiles are loaded or created there is nothing to write.
		/// </summary>
		public void save(bool saveProfilesInfo)
		{
			lock (myLock)
			{
				if (myProfilesInfo == null)
				{
					return;
				}

				new TextFile(getPlayerPath(getCurrentPlayerIndex()), Encoding.UTF8).write(myPlayer.serialize());
				if (saveProfilesInfo)
				{
					this.saveProfilesInfo();
				}
			}
		}

		private void saveProfilesInfo()
		{
			new TextFile(getSavePath(PROFILES_INFO_FILE), Encoding.UTF8).write(myProfilesInfo.serialize());
		}

		/// <summary>
		/// A player without a file yet (or with a broken one) starts with no keys.
		/// </summary>
		private void loadPlayer(int playerIndex)
		{
			JsonSerializer player = JsonSerializer.create(getPlayerPath(playerIndex), false);
			myPlayer = (player != null && player.validate()) ? player : new JsonSerializer();
		}

		private string getPlayerPath(int playerIndex)
		{
			int id = myProfilesInfo.getArray("players").getItem(playerIndex).getInt("id", 0);
			return getSavePath("player" + id + ".txt");
		}

		private static string getSavePath(string fileName)
		{
			return Path.Combine(Core.APPLICATION_SAVES_PATH, fileName);
		}
	}
}
