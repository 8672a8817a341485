// Stands in for the game's server: one handler per Scut action, each answer computed from the request and the state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		// Returns the ErrorCode (0: the body b is sent); r.ErrorInfo says why otherwise.
		public delegate int Handler(Request r, Body b);

		public const int MaxFriends = 50;
		public const int VipDiamonds = 30;      // MailScene adds 30 diamonds for a VIP mail
		public const int VipDays = 30;          // days of VIP diamonds each VIP purchase gives
		public const int RewardCash = 2;        // CommonType.RewardType.Cash (Gold 1, Cash 2, Item 3, Exp 4)
		const int PageSize = 50;

		private Dictionary<int, Handler> mHandlers;
		private int mNextUserId = 10001, mNextCampaignId = 1;
		private long mNextMailId = 1, mNextFeedbackId = 1;

		public Dictionary<int, Handler> Handlers
		{
			get
			{
				if (mHandlers == null)
				{
					mHandlers = new Dictionary<int, Handler>
					{
						{ 10000, Login }, { 10001, CreateRole }, { 10002, Register }, { 20000, Rename },
						{ 20001, AddFriend }, { 20002, Info }, { 20003, AgreeFriend }, { 20004, GiveEnergy },
						{ 20005, ReceiveEnergy }, { 20006, DeleteFriend }, { 20007, RefuseFriend }, { 20008, Mails },
						{ 20009, Gps }, { 20010, Nearby }, { 20011, DeleteMail }, { 20012, VipCheck },
						{ 20013, VipOrder }, { 20014, VipDiamond }, { 20015, CampaignInfo }, { 20016, CampaignRank },
						{ 20017, CampaignScore }, { 20018, SignIn }, { 20019, UploadScore }, { 20020, Leaderboard },
						{ 20021, Redeem }, { 20022, MailState }, { 20023, QueryCampaign }, { 20024, ModifyCampaign },
						{ 20025, DeleteCampaign }, { 20026, AddCampaign }, { 20027, QueryGift }, { 20028, ModifyGift },
						{ 20029, DeleteGift }, { 20030, AddGift }, { 20031, Ladder }, { 20032, Block },
						{ 20033, Unblock }, { 20034, SendFeedback }, { 20035, ListFeedback }, { 20036, ReplyFeedback },
						{ 20037, DeleteFeedback }, { 20038, AdminMail }, { 20039, PauseSync }, { 20040, PayRecord },
						{ 20041, LookUpPlayer }, { 20042, ChangePrices }, { 20044, DeleteCycle },
					};
				}
				return mHandlers;
			}
		}

		// What a fresh server of this game holds: the operator has opened one campaign and one gift code
		// through the admin actions (20026, 20030), as the admin scene would send them.
		void OperatorSetup()
		{
			string today = Day(), end = Clock().AddDays(30).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			Admin(20026, "跑酷高手", "活动期间单局得分最高的玩家排名", "前三名获得钻石奖励，奖励以邮件发放", "9", "0", "0", today, end, "1");
			Admin(20030, "ARALE2014", "1", RewardCash.ToString(), "0", "100", "0", "0", "0", "0", "0", "0", today, end, "0");
		}

		void Admin(int actionId, params string[] values)
		{
			string text = "ActionId=" + actionId;
			for (int i = 0; i < values.Length; i++)
				text += "&param" + i + "=" + Uri.EscapeDataString(values[i]);
			Body b = new Body();
			Handlers[actionId](new Request(text), b);
		}

		// ---------- helpers ----------

		string Day() { return Clock().ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }
		string Stamp() { return Clock().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }

		int Fail(Request r, int code, string info) { r.ErrorInfo = info; return code; }

		Account BySession(string sid, string uid)
		{
			if (sid.Length == 0) return null;
			return Accounts.Find(a => a.SessionId == sid && a.UserId.ToString() == uid);
		}

		public Account ByPromoteId(string id) { return Accounts.Find(a => a.HasRole && a.PromoteId == id.Trim()); }

		string NewPromoteId()
		{
			string id;
			do id = mRandom.Next(10000000, 100000000).ToString(); while (Accounts.Exists(a => a.PromoteId == id));
			return id;
		}

		string NewToken(int length)
		{
			const string chars = "abcdefghijkmnpqrstuvwxyz23456789";
			char[] c = new char[length];
			for (int i = 0; i < length; i++) c[i] = chars[mRandom.Next(chars.Length)];
			return new string(c);
		}

		static bool TryDay(string text, out string day)
		{
			DateTime d;
			bool ok = DateTime.TryParse(text.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out d);
			day = ok ? d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : null;
			return ok;
		}

		static bool TryInt(string text, out int v)
		{
			text = text.Trim();
			if (text.Length == 0) { v = 0; return true; }
			return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
		}

		public Mail AddMail(Account to, int type, string text, params Reward[] rewards)
		{
			Mail m = new Mail { Id = mNextMailId++, Type = type, State = 0, Text = text, Date = Stamp() };
			m.Rewards.AddRange(rewards);
			to.Mails.Add(m);
			return m;
		}

		// players on the ranks, best first
		List<Account> Ranked()
		{
			return Accounts.Where(a => a.HasRole && !a.Blocked && a.MaxScore > 0)
				.OrderByDescending(a => a.MaxScore).ThenBy(a => a.UserId).ToList();
		}

		// ladders: 5 diamond (top 10), 4 platinum (to 100), 3 gold (to 500), 2 silver (to 10000), 1 bronze
		static int LadderOf(int rank)
		{
			if (rank <= 0) return 0;
			return rank <= 10 ? 5 : rank <= 100 ? 4 : rank <= 500 ? 3 : rank <= 10000 ? 2 : 1;
		}

		static void WriteLadder(Body b, List<Account> ranked, int ladder)
		{
			List<int> ranks = new List<int>();
			for (int i = 0; i < ranked.Count && ranks.Count < PageSize; i++)
				if (LadderOf(i + 1) == ladder) ranks.Add(i + 1);
			b.Int(ranks.Count);
			foreach (int rank in ranks)
			{
				Account a = ranked[rank - 1];
				b.Int(rank);
				b.Int(a.MaxScoreRoleId);
				b.Str(a.Name);
				b.Long(a.MaxScore);
			}
		}

		bool CampaignOpen(Campaign c)
		{
			string today = Day();
			return c.State == 1 && string.CompareOrdinal(c.DateStart, today) <= 0 && string.CompareOrdinal(today, c.DateEnd) <= 0;
		}

		void RemoveAccount(Account gone)
		{
			Accounts.Remove(gone);
			foreach (Account a in Accounts)
			{
				a.Friends.RemoveAll(f => f.Who == gone);
				a.Requests.RemoveAll(q => q.From == gone);
			}
		}

		// 20044's rule: accounts idle longer than the cycle are deleted (paying ones only when asked)
		void Purge()
		{
			if (DeleteCycleDays <= 0) return;
			DateTime today = Clock().Date;
			foreach (Account a in Accounts.ToList())
			{
				DateTime last;
				if (!DateTime.TryParse(a.LastLoginDay, CultureInfo.InvariantCulture, DateTimeStyles.None, out last)) continue;
				if ((today - last).TotalDays > DeleteCycleDays && (DeletePayingPlayers || a.PayRecords.Count == 0))
					RemoveAccount(a);
			}
		}

		// the role block of 10000 and 20002
		void WriteRole(Account a, Body b)
		{
			b.Int(a.UserId);
			b.Str(a.Name);
			b.Int(a.MaxScore);
			b.Str(a.RoleDate);
			b.Int(a.VipLevel);
			b.Int(a.RestVipReceDays);
			b.Str(a.LastVipReceDate);
			b.Int(0);                            // OtherAssetSum: the server keeps no other assets
			b.Int(a.QianDays);
			b.Int(a.VipQianDays);
			b.Int(a.QianDaysSate);
			b.Int(a.VipQianDaysSate);
			b.Str(a.LastQianDate);
			b.Str(a.LastVipQianDate);
			b.Str(a.PromoteId);
			b.Int(a.Friends.Count);
			foreach (Friend f in a.Friends)
			{
				b.Str(f.Who.PromoteId);
				b.Str(f.Who.Name);
				b.Str(f.AddInTime);
				b.Int(f.Who.MaxScore);
				b.Int(f.EnergyGift);
				b.Str(f.EnergyGiveTime);
				b.Str(f.EnergyGetTime);
			}
			b.Int(a.Requests.Count);
			foreach (FriendRequest q in a.Requests)
			{
				b.Str(q.From.PromoteId);
				b.Str(q.From.Name);
				b.Int(q.From.MaxScore);
				b.Str(q.Time);
			}
			b.Str(Day());
		}

		// RecoveryData, PID, PWD: a granted recovery goes out once, else "0" and the player's own pid and password
		void WriteRecovery(Account a, Body b)
		{
			Account from = a.RecoverFrom;
			a.RecoverFrom = null;
			if (from != null && from.PlayerData != null)
			{
				b.Str(from.PlayerData);
				b.Str(from.Pid);
				b.Str(from.Password);
			}
			else
			{
				b.Str("0");
				b.Str(a.Pid);
				b.Str(a.Password);
			}
		}

		// ---------- account ----------

		// 10002: a new passport id and password
		int Register(Request r, Body b)
		{
			Account a = new Account
			{
				UserId = mNextUserId++,
				Password = NewToken(8),
				RegisterTime = Stamp(),
				LastLoginDay = Day(),
			};
			a.Pid = "Z" + a.UserId;
			a.PromoteId = NewPromoteId();
			Accounts.Add(a);
			b.Str(a.Pid);
			b.Str(a.Password);
			return 0;
		}

		// 10000: pid and password must match; a new session; GuideID 10001 until the role exists
		int Login(Request r, Body b)
		{
			Purge();
			string pid = r.Str("Pid");
			Account a = Accounts.Find(x => x.Pid == pid);
			if (pid.Length == 0 || a == null || a.Password != r.Str("Pwd"))
				return Fail(r, 1, "wrong passport id or password");
			a.SessionId = NewToken(24);
			a.LastLoginDay = Day();
			if (r.Int("LocalMaxScoreFlag") != 0 && r.Int("LocalMaxScore") > a.MaxScore)
			{
				// a record made offline
				a.MaxScore = r.Int("LocalMaxScore");
				a.MaxScoreRoleId = r.Int("LocalRoleId");
			}
			b.Str(a.SessionId);
			b.Str(a.UserId.ToString());
			b.Int(0);                            // UserType
			b.Str(Stamp());                      // LoginTime
			b.Int(a.HasRole ? 0 : 10001);        // GuideID
			b.Str(a.Pid);
			b.Str(string.Empty);                 // RefeshToken
			b.Str(string.Empty);                 // QihooUserID
			b.Str(string.Empty);                 // Scope
			b.Int(0);
			if (a.HasRole)
			{
				WriteRole(a, b);
				WriteRecovery(a, b);
			}
			return 0;
		}

		// 10001: the role (name, sex, head); a second call keeps the first role
		int CreateRole(Request r, Body b)
		{
			Account a = r.Player;
			if (!a.HasRole)
			{
				a.HasRole = true;
				a.Name = r.Str("roleName");
				a.Sex = r.Int("Sex");
				a.HeadId = r.Str("HeadID");
				a.RoleDate = Day();
			}
			b.Str(a.Name);
			b.Int(a.MaxScore);
			b.Int(a.VipLevel);
			b.Int(a.Friends.Count);
			b.Str(Day());
			WriteRecovery(a, b);
			return 0;
		}

		// 20000: a new role name
		int Rename(Request r, Body b)
		{
			string name = r.Str("roleName").Trim();
			if (name.Length == 0) return Fail(r, 1, "empty name");
			r.Player.Name = name;
			return 0;
		}

		// 20002: the player's own record
		int Info(Request r, Body b)
		{
			WriteRole(r.Player, b);
			return 0;
		}

		// ---------- friends (named by promote id) ----------

		// 20001: result 0 request sent, 1 no such player, 2 already friends, 3 a friend list is full
		int AddFriend(Request r, Body b)
		{
			Account me = r.Player, to = ByPromoteId(r.Str("promoteId"));
			int result;
			if (to == null || to == me) result = 1;
			else if (me.Friends.Exists(f => f.Who == to)) result = 2;
			else if (me.Friends.Count >= MaxFriends || to.Friends.Count >= MaxFriends) result = 3;
			else
			{
				if (!to.Requests.Exists(q => q.From == me))
					to.Requests.Add(new FriendRequest { From = me, Time = Stamp() });
				result = 0;
			}
			b.Int(result);
			return 0;
		}

		// 20003: result 0 now friends, 1 no such request or own list full, 2 the other's list full
		int AgreeFriend(Request r, Body b)
		{
			Account me = r.Player;
			FriendRequest q = me.Requests.Find(x => x.From.PromoteId == r.Str("FriendId"));
			int result;
			if (q == null || me.Friends.Count >= MaxFriends) result = 1;
			else if (q.From.Friends.Count >= MaxFriends) result = 2;
			else
			{
				Account other = q.From;
				me.Requests.Remove(q);
				other.Requests.RemoveAll(x => x.From == me);
				string now = Stamp();
				me.Friends.Add(new Friend { Who = other, AddInTime = now });
				other.Friends.Add(new Friend { Who = me, AddInTime = now });
				result = 0;
			}
			b.Int(result);
			return 0;
		}

		// 20004: result 0 given (the friend finds it in the mail, 20008, the same day), 1 not a friend, 2 already given today
		int GiveEnergy(Request r, Body b)
		{
			Account me = r.Player;
			Friend f = me.Friends.Find(x => x.Who.PromoteId == r.Str("FriendId"));
			int result;
			if (f == null) result = 1;
			else if (f.EnergyGetTime == Day()) result = 2;
			else
			{
				f.EnergyGetTime = Day();
				Friend back = f.Who.Friends.Find(x => x.Who == me);
				back.EnergyGift = 1;
				back.EnergyGiveTime = Day();
				result = 0;
			}
			b.Int(result);
			return 0;
		}

		// 20005: result 0 took today's energy gift of that friend, 1 none waiting
		int ReceiveEnergy(Request r, Body b)
		{
			Friend f = r.Player.Friends.Find(x => x.Who.PromoteId == r.Str("FriendId"));
			int result = 1;
			if (f != null && f.EnergyGift > 0 && f.EnergyGiveTime == Day())
			{
				f.EnergyGift = 0;
				result = 0;
			}
			b.Int(result);
			return 0;
		}

		// 20006: ends the friendship on both sides; result 1 not a friend
		int DeleteFriend(Request r, Body b)
		{
			Account me = r.Player;
			Friend f = me.Friends.Find(x => x.Who.PromoteId == r.Str("FriendId"));
			if (f != null)
			{
				me.Friends.Remove(f);
				f.Who.Friends.RemoveAll(x => x.Who == me);
			}
			b.Int(f != null ? 0 : 1);
			return 0;
		}

		// 20007: drops the request; result 1 no such request
		int RefuseFriend(Request r, Body b)
		{
			int n = r.Player.Requests.RemoveAll(x => x.From.PromoteId == r.Str("FriendId"));
			b.Int(n > 0 ? 0 : 1);
			return 0;
		}

		// 20009: where the player is
		int Gps(Request r, Body b)
		{
			r.Player.HasGps = true;
			r.Player.Latitude = r.Double("latitude");
			r.Player.Longitude = r.Double("longitude");
			b.Int(0);
			return 0;
		}

		// 20010: up to 10 players who are neither friends nor asked: nearest first when both have a place, else newest
		int Nearby(Request r, Body b)
		{
			Account me = r.Player;
			List<Account> list = Accounts.Where(a => a.HasRole && a != me && !me.Friends.Exists(f => f.Who == a)
					&& !me.Requests.Exists(q => q.From == a) && !a.Requests.Exists(q => q.From == me))
				.OrderBy(a => me.HasGps && a.HasGps ? 0 : 1)
				.ThenBy(a => me.HasGps && a.HasGps ? Math.Pow(a.Latitude - me.Latitude, 2) + Math.Pow(a.Longitude - me.Longitude, 2) : 0)
				.ThenByDescending(a => a.UserId).Take(10).ToList();
			b.Int(list.Count);
			foreach (Account a in list)
			{
				b.Str(a.Name);
				b.Int(a.MaxScore);
				b.Str(a.PromoteId);
			}
			return 0;
		}

		// ---------- mail ----------

		// 20008: friends' energy gifts and the system mail; a VIP gets a diamond mail each day while VIP days last
		int Mails(Request r, Body b)
		{
			Account me = r.Player;
			if (me.VipLevel > 0 && me.RestVipReceDays > 0 && me.LastVipReceDate != Day() && !me.Mails.Exists(m => m.Type == 0 && m.State < 2))
				AddMail(me, 0, "VIP每日钻石奖励", new Reward { Type = RewardCash, Num = VipDiamonds });
			b.Str(Day());
			b.Int(me.Friends.Count);
			foreach (Friend f in me.Friends)
			{
				b.Str(f.Who.PromoteId);
				b.Str(f.Who.Name);
				b.Int(f.EnergyGift);
				b.Str(f.EnergyGiveTime);
			}
			b.Int(me.Mails.Count);
			foreach (Mail m in me.Mails)
			{
				b.Long(m.Id);
				b.Int(m.State);
				b.Int(m.Type);
				b.Str(m.Text);
				b.Str(m.Date);
				b.Int(m.Rewards.Count);
				foreach (Reward w in m.Rewards)
				{
					b.Int(w.Type);
					b.Int(w.Num);
					b.Int(w.IntPara);
					b.Str(w.StrPara);
				}
			}
			return 0;
		}

		// 20011: result 0 deleted, 1 no such mail
		int DeleteMail(Request r, Body b)
		{
			long id = r.Long("mailId");
			b.Int(r.Player.Mails.RemoveAll(m => m.Id == id) > 0 ? 0 : 1);
			return 0;
		}

		// 20022: read (1) or reward taken (2)
		int MailState(Request r, Body b)
		{
			long id = r.Long("MailId");
			Mail m = r.Player.Mails.Find(x => x.Id == id);
			if (m == null) return Fail(r, 1, "no such mail");
			m.State = r.Int("MailState");
			return 0;
		}

		// ---------- VIP ----------

		// 20012: result 1 the level is already held, 3 it may be bought, 2 no such level
		int VipCheck(Request r, Body b)
		{
			int level = r.Int("VIPlevel");
			b.Int(level < 1 || level > 5 ? 2 : r.Player.VipLevel >= level ? 1 : 3);
			return 0;
		}

		// 20013: the paid order; result 0 the level is held (and VipDays of diamond mail added), 1 the order is refused
		int VipOrder(Request r, Body b)
		{
			Account a = r.Player;
			int level = r.Int("VIPlevel");
			int result;
			if (level < 1 || level > 5 || r.Str("orderNum") != "yes") result = 1;
			else
			{
				if (a.VipLevel < level)
				{
					a.VipLevel = level;
					a.RestVipReceDays += VipDays;
				}
				result = 0;
			}
			b.Int(result);
			return 0;
		}

		// 20014: today's VIP diamonds; result 1 when none are due
		int VipDiamond(Request r, Body b)
		{
			Account a = r.Player;
			int result = 1;
			if (a.VipLevel > 0 && a.RestVipReceDays > 0 && a.LastVipReceDate != Day())
			{
				a.RestVipReceDays--;
				a.LastVipReceDate = Day();
				result = 0;
			}
			b.Int(result);
			return 0;
		}

		// ---------- sign-in, scores, ranks ----------

		// 20018: once a day; result 1 when already signed today
		int SignIn(Request r, Body b)
		{
			Account a = r.Player;
			int result = 1;
			if (a.LastQianDate != Day())
			{
				a.QianDays++;
				a.QianDaysSate = r.Int("QianDaysSate");
				a.LastQianDate = Day();
				if (a.VipLevel > 0)
				{
					a.VipQianDays = r.Int("VipQianDays");
					a.VipQianDaysSate = r.Int("VipQianDaysSate");
					a.LastVipQianDate = Day();
				}
				result = 0;
			}
			b.Int(result);
			return 0;
		}

		// 20019: keeps the best score and its role; answers the best
		int UploadScore(Request r, Body b)
		{
			Account a = r.Player;
			int score = r.Int("NewScore");
			if (score > a.MaxScore)
			{
				a.MaxScore = score;
				a.MaxScoreRoleId = r.Int("RoleId");
			}
			b.Int(a.MaxScore);
			return 0;
		}

		// 20020: the player's ladder (bronze when unranked) and the player's rank
		int Leaderboard(Request r, Body b)
		{
			Account me = r.Player;
			List<Account> ranked = Ranked();
			int myRank = ranked.IndexOf(me) + 1;
			b.Int(LadderOf(myRank));
			WriteLadder(b, ranked, Math.Max(1, LadderOf(myRank)));
			b.Int(myRank);
			b.Int(me.MaxScoreRoleId);
			b.Str(me.Name);
			b.Long(me.MaxScore);
			return 0;
		}

		// 20031: ladder LaddNo + 1
		int Ladder(Request r, Body b)
		{
			WriteLadder(b, Ranked(), r.Int("LaddNo") + 1);
			return 0;
		}

		// 20032 / 20033: off / back on the ranks; result 1 no such player
		int Block(Request r, Body b) { return SetBlocked(r, b, true); }
		int Unblock(Request r, Body b) { return SetBlocked(r, b, false); }

		int SetBlocked(Request r, Body b, bool blocked)
		{
			Account a = ByPromoteId(r.Str("PromoteId"));
			if (a != null) a.Blocked = blocked;
			b.Int(a != null ? 0 : 1);
			return 0;
		}

		// ---------- campaigns ----------

		// 20015: the open campaigns
		int CampaignInfo(Request r, Body b)
		{
			List<Campaign> open = Campaigns.Where(CampaignOpen).ToList();
			b.Int(open.Count);
			foreach (Campaign c in open)
			{
				WriteCampaign(b, c);
			}
			return 0;
		}

		static void WriteCampaign(Body b, Campaign c)
		{
			b.Int(c.Id);
			b.Str(c.Name);
			b.Str(c.Content);
			b.Str(c.Reward);
			b.Int(c.EventType);
			b.Int(c.Param1);
			b.Int(c.Param2);
			b.Str(c.DateStart);
			b.Str(c.DateEnd);
		}

		// 20016: the player's rank (0: none) and score, and the top 10
		int CampaignRank(Request r, Body b)
		{
			int id = r.Int("CampaignId");
			List<Account> ranked = Accounts.Where(a => !a.Blocked && a.CampaignScores.ContainsKey(id) && a.CampaignScores[id] > 0)
				.OrderByDescending(a => a.CampaignScores[id]).ThenBy(a => a.UserId).ToList();
			int mine;
			r.Player.CampaignScores.TryGetValue(id, out mine);
			b.Int(ranked.IndexOf(r.Player) + 1);
			b.Int(mine);
			List<Account> top = ranked.Take(10).ToList();
			b.Int(top.Count);
			foreach (Account a in top)
			{
				b.Str(a.Name);
				b.Int(a.CampaignScores[id]);
			}
			return 0;
		}

		// 20017: keeps the player's best result in an open campaign
		int CampaignScore(Request r, Body b)
		{
			int id = r.Int("CampaignId");
			Campaign c = Campaigns.Find(x => x.Id == id);
			if (c == null || !CampaignOpen(c)) return Fail(r, 1, "campaign not open");
			int score = r.Int("CampaignScore"), old;
			r.Player.CampaignScores.TryGetValue(id, out old);
			r.Player.CampaignScores[id] = Math.Max(old, score);
			return 0;
		}

		// admin fields param<from>..: Name, Content, Reward, EventType, Param1, Param2, DateStart, DateEnd, State
		static Campaign ParseCampaign(Request r, int from)
		{
			Func<int, string> p = i => r.Str("param" + (from + i));
			Campaign c = new Campaign { Name = p(0).Trim(), Content = p(1), Reward = p(2) };
			bool ok = c.Name.Length > 0 && TryInt(p(3), out c.EventType) && TryInt(p(4), out c.Param1) && TryInt(p(5), out c.Param2)
				&& TryDay(p(6), out c.DateStart) && TryDay(p(7), out c.DateEnd) && TryInt(p(8), out c.State);
			return ok ? c : null;
		}

		// 20023: result 1 no such campaign
		int QueryCampaign(Request r, Body b)
		{
			int id = r.Int("CampaignId");
			Campaign c = Campaigns.Find(x => x.Id == id);
			b.Int(c != null ? 0 : 1);
			c = c ?? new Campaign { Name = "", Content = "", Reward = "", DateStart = "", DateEnd = "" };
			WriteCampaign(b, c);
			b.Int(c.State);
			return 0;
		}

		// 20024: param0 the id, param1-9 the fields; result 1 no such campaign or a field in the wrong format
		int ModifyCampaign(Request r, Body b)
		{
			int id;
			Campaign c = ParseCampaign(r, 1);
			int at = TryInt(r.Str("param0"), out id) ? Campaigns.FindIndex(x => x.Id == id) : -1;
			if (c != null && at >= 0)
			{
				c.Id = id;
				Campaigns[at] = c;
			}
			b.Int(c != null && at >= 0 ? 0 : 1);
			return 0;
		}

		// 20025: result 1 no such campaign
		int DeleteCampaign(Request r, Body b)
		{
			int id = r.Int("CampaignId");
			b.Int(Campaigns.RemoveAll(x => x.Id == id) > 0 ? 0 : 1);
			return 0;
		}

		// 20026: param0-8 the fields; result 1 a field in the wrong format
		int AddCampaign(Request r, Body b)
		{
			Campaign c = ParseCampaign(r, 0);
			if (c != null)
			{
				c.Id = mNextCampaignId++;
				Campaigns.Add(c);
			}
			b.Int(c != null ? 0 : 1);
			return 0;
		}

		// ---------- gift codes ----------

		// admin fields param0-12: Code, State, three (type, para, num), DateStart, DateEnd
		static GiftCode ParseGift(Request r)
		{
			Func<int, string> p = i => r.Str("param" + i);
			GiftCode g = new GiftCode { Code = p(0).Trim() };
			bool ok = g.Code.Length > 0 && TryInt(p(1), out g.State) && TryDay(p(11), out g.DateStart) && TryDay(p(12), out g.DateEnd);
			for (int i = 0; i < 3; i++)
				ok = ok && TryInt(p(2 + i * 3), out g.Rewards[i].Type) && TryInt(p(3 + i * 3), out g.Rewards[i].IntPara) && TryInt(p(4 + i * 3), out g.Rewards[i].Num);
			return ok ? g : null;
		}

		// 20021: result 0 with up to three rewards, 1 no such code, 2 the code is closed or out of its dates, 3 already redeemed by the player
		int Redeem(Request r, Body b)
		{
			string code = r.Str("ExchangeCode").Trim();
			GiftCode g = GiftCodes.Find(x => string.Equals(x.Code, code, StringComparison.OrdinalIgnoreCase));
			string today = Day();
			int result;
			if (g == null) result = 1;
			else if (g.State != 1 || string.CompareOrdinal(g.DateStart, today) > 0 || string.CompareOrdinal(today, g.DateEnd) > 0) result = 2;
			else if (!r.Player.RedeemedCodes.Add(g.Code)) result = 3;
			else result = 0;
			b.Int(result);
			for (int i = 0; i < 3; i++)
			{
				Reward w = result == 0 ? g.Rewards[i] : new Reward();
				b.Int(w.Type);
				b.Int(w.IntPara);
				b.Int(w.Num);
			}
			return 0;
		}

		// 20027: result 1 no such code
		int QueryGift(Request r, Body b)
		{
			string code = r.Str("GiftCode").Trim();
			GiftCode g = GiftCodes.Find(x => x.Code == code);
			b.Int(g != null ? 0 : 1);
			g = g ?? new GiftCode { Code = code, DateStart = "", DateEnd = "" };
			b.Str(g.Code);
			b.Int(g.State);
			foreach (Reward w in g.Rewards)
			{
				b.Int(w.Type);
				b.Int(w.IntPara);
				b.Int(w.Num);
			}
			b.Str(g.DateStart);
			b.Str(g.DateEnd);
			return 0;
		}

		// 20028: result 1 no such code or a field in the wrong format
		int ModifyGift(Request r, Body b)
		{
			GiftCode g = ParseGift(r);
			int at = g != null ? GiftCodes.FindIndex(x => x.Code == g.Code) : -1;
			if (at >= 0) GiftCodes[at] = g;
			b.Int(at >= 0 ? 0 : 1);
			return 0;
		}

		// 20029: result 1 no such code
		int DeleteGift(Request r, Body b)
		{
			string code = r.Str("GiftCode").Trim();
			b.Int(GiftCodes.RemoveAll(x => x.Code == code) > 0 ? 0 : 1);
			return 0;
		}

		// 20030: result 1 a field in the wrong format or the code exists (the 14th field, param13, is not kept)
		int AddGift(Request r, Body b)
		{
			GiftCode g = ParseGift(r);
			bool ok = g != null && !GiftCodes.Exists(x => x.Code == g.Code);
			if (ok) GiftCodes.Add(g);
			b.Int(ok ? 0 : 1);
			return 0;
		}

		// ---------- feedback ----------

		static bool IsRecoveryRequest(string content)
		{
			long n;
			return content == "恢复！" || content == "recover!" || (content.Length == 8 && long.TryParse(content, out n));
		}

		// 20034: result 0 kept for the service, 1 empty
		int SendFeedback(Request r, Body b)
		{
			string content = r.Str("Content");
			if (content.Trim().Length > 0)
				Feedbacks.Add(new Feedback { Id = mNextFeedbackId++, From = r.Player, Content = content, SendDate = Stamp() });
			b.Int(content.Trim().Length > 0 ? 0 : 1);
			return 0;
		}

		// 20035: every feedback kept; UserId is the sender's promote id
		int ListFeedback(Request r, Body b)
		{
			b.Int(Feedbacks.Count);
			foreach (Feedback f in Feedbacks)
			{
				b.Long(f.Id);
				b.Str(f.From.Name);
				b.Str(f.From.PromoteId);
				b.Str(f.Content);
				b.Str(f.SendDate);
				b.Int(f.State);
			}
			return 0;
		}

		// 20036: the reply reaches the sender as mail type 5; answering a recovery request ("恢复！"/"recover!":
		// the sender's own save; an 8-digit promote id: that account's save) grants it with the next login.
		// result 1 no such feedback
		int ReplyFeedback(Request r, Body b)
		{
			long id = r.Long("Id");
			Feedback f = Feedbacks.Find(x => x.Id == id && x.From.PromoteId == r.Str("UserId"));
			if (f != null)
			{
				f.State = 1;
				AddMail(f.From, 5, r.Str("Content"));
				if (IsRecoveryRequest(f.Content))
				{
					Account from = f.Content.Length == 8 ? ByPromoteId(f.Content) : f.From;
					if (from != null && from.PlayerData != null) f.From.RecoverFrom = from;
				}
			}
			b.Int(f != null ? 0 : 1);
			return 0;
		}

		// 20037: result 1 no such feedback
		int DeleteFeedback(Request r, Body b)
		{
			long id = r.Long("Id");
			b.Int(Feedbacks.RemoveAll(x => x.Id == id) > 0 ? 0 : 1);
			return 0;
		}

		// 20038: mail to a player by promote id: a notice (type 1), or with a reward (type 6) when RewardNum > 0;
		// result 1 no such player or a number in the wrong format
		int AdminMail(Request r, Body b)
		{
			Account to = ByPromoteId(r.Str("FriendId"));
			int type, sub, num;
			bool parsed = TryInt(r.Str("RewardType"), out type) & TryInt(r.Str("RewardSubType"), out sub) & TryInt(r.Str("RewardNum"), out num);
			bool ok = to != null && parsed;
			if (ok)
			{
				if (num > 0) AddMail(to, 6, r.Str("Content"), new Reward { Type = type, IntPara = sub, Num = num });
				else AddMail(to, 1, r.Str("Content"));
			}
			b.Int(ok ? 0 : 1);
			return 0;
		}

		// ---------- save, payments, shop ----------

		// 20039: keeps the player's save when the request carries one (UserData)
		int PauseSync(Request r, Body b)
		{
			if (r.Has("UserData")) r.Player.PlayerData = r.Str("UserData");
			r.Player.LastLoginDay = Day();
			return 0;
		}

		// 20040: one payment
		int PayRecord(Request r, Body b)
		{
			r.Player.PayRecords.Add(new PayRecord { Price = r.Int("price"), PayType = r.Int("payType"), Time = Stamp() });
			return 0;
		}

		// 20041: a player's payments and save by promote id; result 1 no such player
		int LookUpPlayer(Request r, Body b)
		{
			Account a = ByPromoteId(r.Str("PromoteId"));
			b.Int(a != null ? 0 : 1);
			List<PayRecord> pays = a != null ? a.PayRecords : new List<PayRecord>();
			b.Int(pays.Count);
			foreach (PayRecord p in pays)
			{
				b.Int(p.Price);
				b.Int(p.PayType);
				b.Str(p.Time);
			}
			b.Int(a != null && a.PlayerData != null ? 1 : 0);
			b.Str(a != null && a.PlayerData != null ? a.PlayerData : string.Empty);
			return 0;
		}

		// 20042: up to five key/price pairs; result = how many were taken (0: none)
		int ChangePrices(Request r, Body b)
		{
			int n = 0;
			for (int i = 0; i < 5; i++)
			{
				string key = r.Str("inputKey" + i).Trim();
				int price;
				string v = r.Str("inputValue" + i).Trim();
				if (key.Length > 0 && v.Length > 0 && TryInt(v, out price) && price >= 0)
				{
					ShopPrices[key] = price;
					n++;
				}
			}
			b.Int(n);
			return 0;
		}

		// 20044: the deletion cycle in days (IsDelete: paying players too); result 1 a cycle under one day
		int DeleteCycle(Request r, Body b)
		{
			int cycle = r.Int("Cycle");
			if (cycle >= 1)
			{
				DeleteCycleDays = cycle;
				DeletePayingPlayers = string.Equals(r.Str("IsDelete"), "true", StringComparison.OrdinalIgnoreCase);
				Purge();
			}
			b.Int(cycle >= 1 ? 0 : 1);
			return 0;
		}
	}
}
