/// <summary>
/// 公共类型：各表与存档里以整数保存的类型，编号须与数据表一致
/// </summary>
public static class CommonType
{
    //弹框标题，下标为TitleType
    public static string[] TITLES = { "系统提示", "网络异常", "金币不足", "钻石不足", "需要解锁", "领取奖励", "兑换成功", "兑换失败" };

    /// <summary>
    /// Each value indexes TITLES, so both keep the same eight entries in the same order.
    /// </summary>
    public enum TitleType
    {
        SYS_INFO,
        INVALID_NET,
        LACK_GOLD,
        LACK_DIAMOND,
        NEED_UNLOCK,
        RECIEVE,
        EXCHANGE_SUC,
        EXCHANGE_FAIL
    }

    //Pay表的pay_type，DataPurchase表的pay_type
    public enum PayType
    {
        PAY_NULL = 0,   //没有计费点
        /// <summary>
        /// NULL is an alias of PAY_NULL; both are 0.
        /// </summary>
        NULL = PAY_NULL,
        DIAMOND20 = 1,
        DIAMOND60 = 2,
        DIAMOND100 = 3,
        DIAMOND120 = 4,
        DIAMOND250 = 5,
        COIN38000 = 6,
        COIN80000 = 7,
        ENERGY = 8,
        DOUBLE = 9,
        REBORN = 10,
        SHILED = 11,
        CLEANER = 12,
        ONE_UP_ALL = 13,
        UNLOCK_NEW_ROLE = 14,
        VIP3 = 15,
        VIP4 = 16,
        VIP5 = 17
    }

    //商店表的type
    public enum ShopType
    {
        /// <summary>
        /// Gold and Vip are aliases of Coin and VIP, and no member has the value 4.
        /// </summary>
        Coin = 1,       //金币
        Gold = Coin,
        Cash = 2,       //钻石
        Item = 3,       //道具
        VIP = 5,
        Vip = VIP
    }

    //价格类型
    public enum MoneyType
    {
        Coin = 1,
        Gem = 2
    }

    //任务奖励类型
    public enum RewardType
    {
        Gold = 1,       //金币
        Cash = 2,       //钻石
        Item = 3,       //道具，参数为道具编号
        Exp = 4
    }

    public enum TaskType
    {
        /// <summary>
        /// Daily, Normal and Trophy are 0, 1 and 2 by position.
        /// </summary>
        Daily,
        Normal,
        Trophy
    }

    public enum TaskState
    {
        Normal,
        /// <summary>
        /// UnFinished shares 0 with Normal; Finished is 1 and Rewarded is 2.
        /// </summary>
        UnFinished = Normal,    //未完成即正常（监听中）：每日任务界面以此显示灰色按钮
        Finished,
        Rewarded
    }

    //任务表、关卡表和活动的任务类型（TaskManager按编号建监听表，共41项）
    public enum TaskSubType
    {
        /// <summary>
        /// Members run from 1 to 40 without gaps; the numbers are stored in the tables, so existing
        /// values must stay as they are.
        /// </summary>
        Collect = 1,
        Use = 2,
        Kill = 3,
        Buy = 4,
        LevelUp = 5,
        Invite = 6,
        CollectInOneGame = 7,  //活动类型7/8/9/11/15/17/22按局清零
        Score = 8,
        ScoreInOneGame = 9,
        DestroyItem = 10,
        DestroyItemInOneGame = 11,
        Cost = 12,
        SuckGold = 13,
        Jump = 14,
        JumpInOneGame = 15,
        Slide = 16,
        SlideInOneGame = 17,
        RunDistance = 18,
        CollectFragment = 19,
        Collide = 20,
        TaskFinished = 21,
        RunDistanceInOneGame = 22,
        SlideInRiver = 23,
        StepOnObject = 24,
        OnFire = 25,
        DestroyItemInOverwhelmState = 26,
        Revive = 27,
        Challenge = 28,
        RunTimes = 29,
        FindPrecious = 30,
        OneGameStart = 31,
        OneGameEnd = 32,
        AttackBossTimes = 33,  //关卡任务为此类时不显示Boss血条和Boss镜头
        RunStageTimes = 34,
        CollectCoinByDouble = 35,
        GainDouble = 36,
        DestroyBarrierByGun = 37,
        DestroyBarrierByShoe = 38,
        RunTime = 39,
        FlyWithXiaoJi = 40
    }

    //技能升级消耗的宝石
    public enum LevelUpType
    {
        GEMRED = 1,
        GEMBLUE = 2,
        GEMGREEN = 3
    }

    //签到奖励，值为道具编号
    public enum QianRewdType
    {
        Shit = 3010,    //金币
        Diamond = 3011,
        Chest = 3013
    }

    public enum ChestType
    {
        /// <summary>
        /// Cash, Daily and Free are 0, 1 and 2 by position.
        /// </summary>
        Cash,
        Daily,
        Free
    }

    public enum RegionType
    {
        /// <summary>
        /// LANDFORM is an alias of NORMAL; both are 0.
        /// </summary>
        NORMAL = 0,     //地形
        LANDFORM = NORMAL,
        OBSTACLE = 1,
        PATHPOINT = 2,
        SCENEOBJ = 3
    }

    //限时折扣价格的键
    public enum AllDealPriceKeys
    {
        /// <summary>
        /// Values are implicit, 0 to 9 in declaration order, so inserting a member renumbers every
        /// later one.
        /// </summary>
        FillEnergyDiamonds,
        ShopCoinIDEqual7,
        ShopCoinIDEqual8,
        ShopCoinIDEqual9,
        ShopToolIDEqual12,
        ShopToolIDEqual13,
        ShopToolIDEqual14,
        ShopToolIDEqual15,
        ShopVIPIDEqual34,
        ShopVIPIDEqual35
    }
}
