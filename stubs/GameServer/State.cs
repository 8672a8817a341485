// Stands in for the game's server: the records it keeps in memory (accounts, friends, mail, campaigns, gift codes, feedback, payments).
using System.Collections.Generic;

namespace GameServer
{
	public class Account
	{
		public int UserId;
		public string Pid, Password, SessionId = string.Empty;
		public string PromoteId;                 // 8 digits, how players name each other
		public string RegisterTime, LastLoginDay;

		public bool HasRole;                     // false until 10001
		public string Name = string.Empty, HeadId = string.Empty, RoleDate = string.Empty;
		public int Sex;

		public int MaxScore, MaxScoreRoleId;
		public bool Blocked;                     // 20032: kept off the ranks

		public int VipLevel, RestVipReceDays;
		public string LastVipReceDate = string.Empty;

		public int QianDays, VipQianDays, QianDaysSate, VipQianDaysSate;
		public string LastQianDate = string.Empty, LastVipQianDate = string.Empty;

		public List<Friend> Friends = new List<Friend>();
		public List<FriendRequest> Requests = new List<FriendRequest>();   // received, not yet answered
		public List<Mail> Mails = new List<Mail>();
		public List<PayRecord> PayRecords = new List<PayRecord>();
		public Dictionary<int, int> CampaignScores = new Dictionary<int, int>();
		public HashSet<string> RedeemedCodes = new HashSet<string>();

		public bool HasGps;
		public double Latitude, Longitude;

		public string PlayerData;                // last save sent with 20039 (null: none)
		public Account RecoverFrom;              // granted recovery: its data, pid and password go out with the next 10000
	}

	// One side of a friendship, as the owner sees the friend.
	public class Friend
	{
		public Account Who;
		public string AddInTime;
		public int EnergyGift;                   // 1: the friend gave energy that the owner has not received
		public string EnergyGiveTime = string.Empty;   // day the friend last gave energy to the owner
		public string EnergyGetTime = string.Empty;    // day the friend last got energy from the owner
	}

	public class FriendRequest
	{
		public Account From;
		public string Time;
	}

	public class Reward
	{
		public int Type, Num, IntPara;
		public string StrPara = string.Empty;
	}

	// Mail types as the game shows them: 0 VIP diamonds, 1 notice, 2 campaign, 4 challenge, 5 service reply, 6 system.
	// States: 0 new, 1 read, 2 reward taken.
	public class Mail
	{
		public long Id;
		public int Type, State;
		public string Text, Date;
		public List<Reward> Rewards = new List<Reward>();
	}

	public class Campaign
	{
		public int Id;
		public string Name, Content, Reward;
		public int EventType, Param1, Param2;
		public string DateStart, DateEnd;        // yyyy-MM-dd
		public int State;                        // 1 open, 0 closed
	}

	public class GiftCode
	{
		public string Code;
		public int State;                        // 1 open, 0 closed
		public Reward[] Rewards = { new Reward(), new Reward(), new Reward() };
		public string DateStart, DateEnd;        // yyyy-MM-dd
	}

	public class Feedback
	{
		public long Id;
		public Account From;
		public string Content, SendDate;
		public int State;                        // 0 new, 1 answered
	}

	public class PayRecord
	{
		public int Price, PayType;
		public string Time;
	}
}
