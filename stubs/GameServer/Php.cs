// Stands in for the game's server: the PHP endpoints below URL_BASE (form in, one escaped value a line out, as PostStream reads).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GameServer
{
	// A user of the PHP endpoints, named by the device id the game posts as "id".
	public class PhpUser
	{
		public string Id, Pwd, Name = string.Empty, SubId = string.Empty;
		public int VipLevel, QianDays, DaysState, VipDays, VipDaysState;
		public string BuyVipDate = string.Empty, GetDiamondTime = string.Empty, LastQianDate = string.Empty, LastVipQianDate = string.Empty;
		public List<PhpGift> Gifts = new List<PhpGift>();            // waiting for gift.php
		public HashSet<int> CampaignGifts = new HashSet<int>();      // campaigns whose gift was claimed
		public HashSet<string> RedeemedCodes = new HashSet<string>();
	}

	public class PhpGift
	{
		public string Title, Content;
		public int Type, Param, Num;
	}

	public partial class Server
	{
		public readonly List<PhpUser> PhpUsers = new List<PhpUser>();

		// Answers a post to rel ("register.php", ...); null: no such endpoint.
		string Php(string rel, byte[] form)
		{
			Dictionary<string, string> f = new Dictionary<string, string>();
			foreach (string pair in Encoding.UTF8.GetString(form).Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0) f[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
			}
			Func<string, string> v = k => f.ContainsKey(k) ? f[k] : string.Empty;
			Func<string, int> n = k => { int x; return TryInt(v(k), out x) ? x : 0; };
			PhpUser u = PhpUsers.Find(x => x.Id == v("id") && x.Pwd == v("pwd"));
			List<object> lines = new List<object>();
			switch (rel)
			{
				case "register.php":        // 1: registered (or already, same password), 0: the id is taken
					if (u == null && v("id").Length > 0 && !PhpUsers.Exists(x => x.Id == v("id")))
						PhpUsers.Add(u = new PhpUser { Id = v("id"), Pwd = v("pwd") });
					if (u != null)
					{
						u.Name = v("name");
						u.SubId = v("subId");
					}
					lines.Add(u != null ? 1 : 0);
					break;
				case "update_vip_info.php":
					if (u != null && u.VipLevel != n("vip_level"))
					{
						u.VipLevel = n("vip_level");
						u.BuyVipDate = Day();
					}
					lines.Add(u != null ? 1 : 0);
					break;
				case "qiandao.php":
					if (u != null)
					{
						u.QianDays = n("days");
						u.DaysState = n("days_state");
						u.LastQianDate = Day();
					}
					lines.Add(u != null ? 1 : 0);
					break;
				case "vipqiandao.php":
					if (u != null)
					{
						u.VipDays = n("vip_days");
						u.VipDaysState = n("vip_days_state");
						u.LastVipQianDate = Day();
						u.GetDiamondTime = Stamp();
					}
					lines.Add(u != null ? 1 : 0);
					break;
				case "user_info.php":       // UserInfo.FromPostStream: vip level, qian days, buy vip date, diamond time, last qian date, today
					if (u == null) return string.Empty;
					lines.AddRange(new object[] { u.VipLevel, u.QianDays, u.BuyVipDate, u.GetDiamondTime, u.LastQianDate, Day() });
					break;
				case "promote_code.php":    // the gift codes of 20021: count, then type, param, num of each reward
				{
					GiftCode g = GiftCodes.Find(x => string.Equals(x.Code, v("CDkey").Trim(), StringComparison.OrdinalIgnoreCase));
					string today = Day();
					bool ok = u != null && g != null && g.State == 1 && string.CompareOrdinal(g.DateStart, today) <= 0
						&& string.CompareOrdinal(today, g.DateEnd) <= 0 && u.RedeemedCodes.Add(g.Code);
					List<Reward> rewards = ok ? g.Rewards.Where(w => w.Num > 0).ToList() : new List<Reward>();
					lines.Add(rewards.Count);
					foreach (Reward w in rewards) lines.AddRange(new object[] { w.Type, w.IntPara, w.Num });
					break;
				}
				case "campaigngift.php":    // claims the gift of each open campaign once: its reward text goes to gift.php
					if (u != null)
						foreach (Campaign c in Campaigns.Where(CampaignOpen))
							if (u.CampaignGifts.Add(c.Id))
								u.Gifts.Add(new PhpGift { Title = c.Name, Content = c.Reward });
					lines.Add(u != null ? 1 : 0);
					break;
				case "gift.php":            // hands out the waiting gifts: count, then title, content, type, param, num
				{
					List<PhpGift> gifts = u != null ? u.Gifts.ToList() : new List<PhpGift>();
					if (u != null) u.Gifts.Clear();
					lines.Add(gifts.Count);
					foreach (PhpGift g in gifts) lines.AddRange(new object[] { g.Title, g.Content, g.Type, g.Param, g.Num });
					break;
				}
				case "campaign_info.php":   // CampaignInfo.FromPostStream: the first open campaign
				{
					Campaign c = Campaigns.FirstOrDefault(CampaignOpen);
					if (c == null) return string.Empty;
					lines.AddRange(new object[] { c.Id, c.Name, c.Content, c.Reward, c.EventType, c.Param1, c.Param2, c.DateStart, c.DateEnd });
					break;
				}
				default:
					return null;
			}
			return string.Join("\n", lines.Select(x => Uri.EscapeDataString(Convert.ToString(x, System.Globalization.CultureInfo.InvariantCulture))));
		}
	}
}
