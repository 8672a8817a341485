// Stands in for the game's server: its records kept in a file between runs, as a server's database outlives its process.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GameServer
{
	public partial class Server
	{
		public string StorePath;                 // the records' file (null: kept in memory only)

		class Records
		{
			public List<Account> Accounts;
			public List<Campaign> Campaigns;
			public List<GiftCode> GiftCodes;
			public List<Feedback> Feedbacks;
			public List<PhpUser> PhpUsers;
			public Dictionary<string, int> ShopPrices;
			public int DeleteCycleDays, NextUserId, NextCampaignId;
			public bool DeletePayingPlayers;
			public long NextMailId, NextFeedbackId;
		}

		static readonly JsonSerializerOptions sJson = new JsonSerializerOptions { IncludeFields = true, ReferenceHandler = ReferenceHandler.Preserve };

		void LoadRecords()
		{
			if (StorePath == null || !File.Exists(StorePath)) return;
			Records r = JsonSerializer.Deserialize<Records>(File.ReadAllText(StorePath), sJson);
			lock (Lock)
			{
				Accounts.Clear(); Accounts.AddRange(r.Accounts);
				Campaigns.Clear(); Campaigns.AddRange(r.Campaigns);
				GiftCodes.Clear(); GiftCodes.AddRange(r.GiftCodes);
				Feedbacks.Clear(); Feedbacks.AddRange(r.Feedbacks);
				PhpUsers.Clear(); PhpUsers.AddRange(r.PhpUsers);
				ShopPrices.Clear();
				foreach (KeyValuePair<string, int> p in r.ShopPrices) ShopPrices[p.Key] = p.Value;
				DeleteCycleDays = r.DeleteCycleDays;
				DeletePayingPlayers = r.DeletePayingPlayers;
				mNextUserId = r.NextUserId; mNextCampaignId = r.NextCampaignId;
				mNextMailId = r.NextMailId; mNextFeedbackId = r.NextFeedbackId;
			}
		}

		// called under Lock after each answer
		void SaveRecords()
		{
			if (StorePath == null) return;
			Records r = new Records
			{
				Accounts = Accounts, Campaigns = Campaigns, GiftCodes = GiftCodes, Feedbacks = Feedbacks, PhpUsers = PhpUsers,
				ShopPrices = ShopPrices, DeleteCycleDays = DeleteCycleDays, DeletePayingPlayers = DeletePayingPlayers,
				NextUserId = mNextUserId, NextCampaignId = mNextCampaignId, NextMailId = mNextMailId, NextFeedbackId = mNextFeedbackId,
			};
			File.WriteAllText(StorePath, JsonSerializer.Serialize(r, sJson));
		}
	}
}
