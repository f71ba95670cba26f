/*
 * Enumerations shared across the model layer. MELSALIN.Model covers search kinds, row formats,
 * theme and result categories, spans and sort keys, and BaseDef covers trading basics: accounts,
 * cash/margin, commodities, exchanges, order types, security types, sides and time-in-force. The
 * values are set explicitly because many are not contiguous and some are produced by casting
 * numbers. For example, NewsSymbol casts the exchange text's integer to ExchangeCode.
 */
using System;

namespace MELSALIN.Model
{
    [Serializable]
    public enum SearchSymbolType
    {
        Stock = 0,
        Index = 1,
        Future = 2,
        Option = 3,
        FX = 4,
        CFD = 5
    }

    [Serializable]
    public enum EIRowType
    {
        Text = 0,
        URL = 1,
        Date = 2,
        Amount = 3,
        Rate = 4
    }

    [Serializable]
    public enum ThemeCategory
    {
        All = 0,
        Popularity = 1,
        Hot = 2
    }

    [Serializable]
    public enum KantanResultType
    {
        Keyword = 0,
        Theme = 1,
        Condition = 2
    }

    [Serializable]
    public enum QuarterlyCtgr
    {
        Summary = 0,
        Finance = 1,
        CorpAct = 2
    }

    [Serializable]
    public enum SpaType
    {
        Analise = 0,
        Compare = 1
    }

    /// <summary>
    /// Starts at 1, so default(SpanType), which is 0, has no name.
    /// </summary>
    [Serializable]
    public enum SpanType
    {
        PrevDay = 1,
        Week = 2,
        Month = 3,
        LastMonth = 4,
        ThisYear = 5,
        LastYear = 6
    }

    /// <summary>
    /// Has the same numbers as SortOrder but is a separate type, so moving a value between the two
    /// needs a cast.
    /// </summary>
    [Serializable]
    public enum OrderListParameter_SortOrder
    {
        None = 0,
        Asc = 1,
        Desc = 2
    }

    [Serializable]
    public enum OrderListParameter_SortKey
    {
        None = 0,
        Symbol = 1,
        Trade = 2,
        Side = 3,
        UnexecutedCount = 4
    }

    /// <summary>
    /// Unlike the other sort orders it has no None and starts with Asc at 0, so a default value
    /// means ascending.
    /// </summary>
    [Serializable]
    public enum SpecialBenefitParameter_SortOrder
    {
        Asc = 0,
        Desc = 1
    }

    [Serializable]
    public enum SpecialBenefitParameter_SortKey
    {
        SymbolName = 0,
        Symbol = 1,
        SortMonth = 2,
        SortCategory = 3,
        BenefitRate = 4,
        MinimumVolume = 5
    }
}

namespace MELSALIN.Model.BaseDef
{
    /// <summary>
    /// The codes are sparse (0, 2, 4, 5, 7, 12). Casting an unlisted int gives an unnamed value,
    /// not an error.
    /// </summary>
    [Serializable]
    public enum AccountType
    {
        None = 0,
        Ippan = 2,
        Tokutei = 4,
        NISA = 5,
        NISA_GROWTH = 7,
        SougouKazei = 12
    }

    /// <summary>
    /// Starts at 1, so a default-initialized CashMrgn is 0, which has no name.
    /// </summary>
    [Serializable]
    public enum CashMrgn
    {
        Genbutsu = 1,
        Sinki = 2,
        Hensai = 3
    }

    [Serializable]
    public enum ClosePosT
    {
        None = 0,
        DateOld = 3,
        DateNew = 4,
        ProfitLow = 7,
        ProfitHigh = 8
    }

    [Serializable]
    public enum Commodity
    {
        Genbutsu = 1,
        Sinyou = 2,
        Sakimono = 3,
        Option = 4,
        Tfx = 5,
        CFD = 6
    }

    [Serializable]
    public enum DelivT
    {
        None = 0,
        AzukariKin = 1,
        Jidou = 2
    }

    /// <summary>
    /// None is 0 and is the default. Casting a number with no member here, as ToSymDetailPrm can,
    /// yields an unnamed value rather than failing.
    /// </summary>
    [Serializable]
    public enum ExchangeCode
    {
        None = 0,
        Tse = 1,
        Osaka = 2,
        Nagoya = 3,
        Fukuoka = 5,
        Sapporo = 6,
        OsakaDerivative = 23,
        OsakaEquity = 24,
        /// <summary>The index quote market; a sheet row on it is quoted through symbol 1306.</summary>
        XJX = 25,
        UnitedStates = 300,
        TFX = 301,
        Fx = 400
    }

    [Serializable]
    public enum ExecM
    {
        Normal = 1,
        Check = 2
    }

    /// <summary>
    /// Jumps from 2 to 11. The 11 to 15 members are numbered kinds of IppanShinyou.
    /// </summary>
    [Serializable]
    public enum MarginTerm
    {
        None = 0,
        SeidoShinyou = 1,
        IppanShinyou = 2,
        IppanShinyou11 = 11,
        IppanShinyou12 = 12,
        IppanShinyou13 = 13,
        IppanShinyou14 = 14,
        IppanShinyou15 = 15
    }

    [Serializable]
    public enum OrdRoute
    {
        General = 0,
        OrdPanel = 1,
        OrdBook = 2,
        Ord2Way = 3,
        OrdList = 4,
        Replace = 5,
        Cancel = 6
    }

    /// <summary>
    /// The values jump from 6 to 10, so 7 to 9 have no name.
    /// </summary>
    [Serializable]
    public enum OrderType
    {
        None = 0,
        Zaraba = 1,
        Yori = 2,
        Hike = 3,
        Hunari = 4,
        SairyouSashine = 5,
        IOC = 6,
        FOK = 10,
        FAS = 11,
        LimitedMarket = 12,
        Stop = 13,
        StopLimit = 14
    }

    [Serializable]
    public enum PriceT
    {
        None = 0,
        Nariyuki = 1,
        Sasine = 2
    }

    [Serializable]
    public enum SLSyncT
    {
        KabuB = 1,
        KabuS = 2,
        KabuBtoKabuS = 3
    }

    /// <summary>
    /// Mini futures sit 800 above their full-size codes: 901 pairs with 101 and 907 with 107. None
    /// is 65535, the top of the 16-bit unsigned range, and the named kinds below it run down from
    /// 65534 to 65528.
    /// </summary>
    [Serializable]
    public enum SecT
    {
        Index = 0,
        Kabushiki = 1,
        US_Kabushiki = 30,
        NK225Sakimono = 101,
        NK225Option = 103,
        TOPIXSakimono = 107,
        TOPIXOption = 109,
        JPX400Sakimono = 121,
        NK225SakimonoMini = 901,
        TOPIXSakimonoMini = 907,
        TFX_USD_JPY = 10001,
        TFX_EUR_JPY = 10002,
        TFX_GBP_JPY = 10003,
        TFX_AUD_JPY = 10004,
        TFX_CHF_JPY = 10005,
        TFX_CAD_JPY = 10006,
        TFX_NZD_JPY = 10007,
        TFX_ZAR_JPY = 10008,
        TFX_TRY_JPY = 10009,
        TFX_NOK_JPY = 10010,
        TFX_HKD_JPY = 10011,
        TFX_SEK_JPY = 10012,
        TFX_MXN_JPY = 10013,
        TFX_PLN_JPY = 10014,
        TFX_CNY_JPY = 10015,
        TFX_KRW_JPY = 10016,
        TFX_INR_JPY = 10017,
        TFX_EUR_USD = 10101,
        TFX_GBP_USD = 10102,
        TFX_GBP_CHF = 10103,
        TFX_USD_CHF = 10104,
        TFX_USD_CAD = 10105,
        TFX_AUD_USD = 10106,
        TFX_EUR_CHF = 10107,
        TFX_EUR_GBP = 10108,
        TFX_NZD_USD = 10109,
        TFX_EUR_AUD = 10110,
        TFX_GBP_AUD = 10111,
        TFX_USL_JPY = 11001,
        TFX_EUL_JPY = 11002,
        TFX_GBL_JPY = 11003,
        TFX_AUL_JPY = 11004,
        TFX_EUL_USL = 11101,
        Forex = 12000,
        CFD_NKY_JPY = 12001,
        CFD_FTS_JPY = 12002,
        CFD_DAX_JPY = 12003,
        CFD_DJI_JPY = 12004,
        CFD_RATE = 13000,
        /// <summary>Equity kinds the app's request prefixing names (App.ModReqBySecT); codes unknown.</summary>
        GPO = 65528,
        DMMCFD = 65529,
        /// <summary>
        /// Kinds matched by the symbol-list, chart and order code (fund, stock, index, futures and
        /// options, OX). Their server codes are unknown, so they sit just below None, clear of every
        /// numbered code above.
        /// </summary>
        Fund = 65530,
        Stk = 65531,
        Idx = 65532,
        FOP = 65533,
        OX = 65534,
        None = 65535
    }

    /// <summary>
    /// Starts at 1, so default(Side) is 0 and not a named side. Where no side is a valid state, the
    /// code uses FSharpOption&lt;Side&gt;, as the order forms' sideOptSub does.
    /// </summary>
    [Serializable]
    public enum Side
    {
        Sell = 1,
        Buy = 2
    }

    /// <summary>
    /// Tuujou is 0, so a default-initialized value is Tuujou.
    /// </summary>
    [Serializable]
    public enum TIForce
    {
        Tuujou = 0,
        FOK = 1,
        FAK = 2,
        GFD = 3
    }
}
