/*
 * Names Windows language identifiers so that a numeric language value can be cast to a readable
 * member. Each value packs a primary language into its low 10 bits and a sublanguage into the bits
 * above them. The members are grouped by sublanguage, one block for each multiple of 0x0400. A
 * value that is not listed still casts, but ToString then returns the number instead of a name.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    /// <summary>
    /// No underlying type is given, so the values are int; every member still fits in 16 bits, the
    /// width of a Windows language identifier.
    /// </summary>
    public enum enLanguageIdentifiers
    {
	    /// <summary>
	    /// Zero is the enum default: both the primary language bits and the sublanguage bits are
	    /// clear.
	    /// </summary>
	    LANG_NEUTRAL                     = 0x00,

	    /// <summary>
	    /// 0x04 sets only primary-language bits and leaves the sublanguage at zero, so it names a
	    /// language without a region; zh_CHT at 0x0404 and zh_CN at 0x0804 share the same low part
	    /// 0x04.
	    /// </summary>
	    zh_CHS                           = 0x04,
	    /// <summary>
	    /// 0x7f lies entirely in the primary-language field, with sublanguage 0, outside the region
	    /// blocks.
	    /// </summary>
	    LANG_INVARIANT                   = 0x7f,

	    /// <summary>
	    /// Opens the sublanguage-1 block (0x0400 &gt;&gt; 10 = 1); 0x0400 itself pairs that
	    /// sublanguage with primary language 0.
	    /// </summary>
	    LANG_NEUTRAL_USER_DEFAULT        = 0x0400,
	    /// <summary>
	    /// Worked split: 0x0401 &amp; 0x3FF = 0x01 gives the primary language, and 0x0401 &gt;&gt;
	    /// 10 = 1 gives the sublanguage.
	    /// </summary>
	    ar_SA                            = 0x0401,
	    bg_BG                            = 0x0402,
	    ca_ES                            = 0x0403,
	    zh_CHT                           = 0x0404,
	    cs_CZ                            = 0x0405,
	    da_DK                            = 0x0406,
	    de_DE                            = 0x0407,
	    el_GR                            = 0x0408,
	    /// <summary>
	    /// Primary language 0x09; every en_ member shares this low part, for example en_GB at
	    /// 0x0809, en_AU at 0x0c09 and en_SG at 0x4809.
	    /// </summary>
	    en_US                            = 0x0409,
	    es_Tradnl_ES                     = 0x040a,
	    fi_FI                            = 0x040b,
	    /// <summary>
	    /// Primary language 0x0c, which is shared by fr_BE at 0x080c, fr_CA at 0x0c0c, fr_CH at
	    /// 0x100c and fr_LU at 0x140c.
	    /// </summary>
	    fr_FR                            = 0x040c,
	    he_IL                            = 0x040d,
	    hu_HU                            = 0x040e,
	    is_IS                            = 0x040f,
	    it_IT                            = 0x0410,
	    ja_JA                            = 0x0411,
	    ko_KR                            = 0x0412,
	    nl_NL                            = 0x0413,
	    nb_NO                            = 0x0414,
	    pl_PL                            = 0x0415,
	    pt_BR                            = 0x0416,
	    rm_CH                            = 0x0417,
	    ro_RO                            = 0x0418,
	    ru_RU                            = 0x0419,
	    hr_HR                            = 0x041a,
	    sk_SK                            = 0x041b,
	    sq_AL                            = 0x041c,
	    sv_SE                            = 0x041d,
	    th_TH                            = 0x041e,
	    tr_TR                            = 0x041f,
	    ur_PK                            = 0x0420,
	    id_ID                            = 0x0421,
	    uk_UA                            = 0x0422,
	    be_BY                            = 0x0423,
	    sl_SI                            = 0x0424,
	    et_EE                            = 0x0425,
	    lv_LV                            = 0x0426,
	    lt_LT                            = 0x0427,
	    tg_TJ                            = 0x0428,
	    fa_IR                            = 0x0429,
	    vi_VN                            = 0x042a,
	    hy_AM                            = 0x042b,
	    az_Latn_AZ                      = 0x042c,
	    eu_ES                            = 0x042d,
	    wen_DE                           = 0x042e,
	    mk_MK                            = 0x042f,
	    st_ZA                            = 0x0430,
	    tn_ZA                            = 0x0432,
	    af__ZA                           = 0x0434,
	    zu_ZA                            = 0x0435,
	    af___ZA                          = 0x0436,
	    ka_GE                            = 0x0437,
	    fa_FA                            = 0x0438,
	    af_ZA                            = 0x0439,
	    mt_MT                            = 0x043a,
	    se_NO                            = 0x043b,
	    ga_GB                            = 0x043c,
	    ms_MY                            = 0x043e,
	    kk_KZ                            = 0x043f,
	    ky_KG                            = 0x0440,
	    sw_KE                            = 0x0441,
	    tk_TM                            = 0x0442,
	    uz__Latn_UZ                      = 0x0443,
	    uz_Latn_UZ                       = 0x0444,
	    bn_IN                            = 0x0445,
	    pa_IN                            = 0x0446,
	    gu_IN                            = 0x0447,
	    or_IN                            = 0x0448,
	    ta_IN                            = 0x0449,
	    te_IN                            = 0x044a,
	    kn_IN                            = 0x044b,
	    ml_IN                            = 0x044c,
	    as_IN                            = 0x044d,
	    mr_IN                            = 0x044e,
	    sa_IN                            = 0x044f,
	    mn_MN                            = 0x0450,
	    bo_CN                            = 0x0451,
	    cy_GB                            = 0x0452,
	    km_KH                            = 0x0453,
	    lo_LA                            = 0x0454,
	    gl_ES                            = 0x0456,
	    kok_IN                           = 0x0457,
	    sd_IN                           = 0x0459,
	    syr_SY                           = 0x045a,
	    si_LK                            = 0x045b,
	    iu_Cans_CA                       = 0x045D,
	    am_ET                            = 0x045E,
	    ne_NP                            = 0x0461,
	    fy_NL                            = 0x0462,
	    ps_AF                           = 0x0463,
	    fil_PH                         = 0x0464,
	    div_MV                          = 0x0465,
	    ha_Latn_NG                       = 0x0468,
	    yo_NG                            = 0x046a,
	    quz_BO                           = 0x046B,
	    nzo_ZA                           = 0x046c,
	    ba_RU                            = 0x046d,
	    lb_LU                            = 0x046e,
	    kl_GL                            = 0x046f,
	    ig_NG                            = 0x0470,
	    so_SO                            = 0x0477,
	    ii_CN                            = 0x0478,
	    arn_CL                           = 0x047A,
	    moh_CA                           = 0x047C,
	    br_FR                            = 0x047E,
	    ug_CN                            = 0x0480,
	    mi_NZ                            = 0x0481,
	    oc_FR                            = 0x0482,
	    co_FR                            = 0x0483,
	    gsw_FR                           = 0x0484,
	    sah_RU                           = 0x0485,
	    qut_GT                           = 0x0486,
	    rw_RW                            = 0x0487,
	    wo_SN                            = 0x0488,
	    /// <summary>
	    /// Last entry of the sublanguage-1 block; the next value jumps to 0x0800.
	    /// </summary>
	    gbz_AF                          = 0x048C,

	    /// <summary>
	    /// Opens the sublanguage-2 block: 0x0800 &gt;&gt; 10 = 2, with primary language 0.
	    /// </summary>
	    LANG_NEUTRAL_SYS_DEFAULT         = 0x0800,
	    ar_IQ                            = 0x0801,
	    zh_CN                            = 0x0804,
	    de_CH                            = 0x0807,
	    en_GB                            = 0x0809,
	    es_MX                            = 0x080a,
	    fr_BE                            = 0x080c,
	    it_CH                            = 0x0810,
	    ko_Johab_KR                      = 0x0812,
	    nl_BE                            = 0x0813,
	    nn_NO                            = 0x0814,
	    pt_PT                            = 0x0816,
	    sr_Latn_SP                      = 0x081a,
	    sv_FI                            = 0x081d,
	    ur_IN                            = 0x0820,
	    lt_C_LT                          = 0x0827,
	    az_Cyrl_AZ                     = 0x082c,
	    wee_DE                         = 0x082e,
	    se_SE                            = 0x083B,
	    ga_IE                            = 0x083C,
	    ms_BN                            = 0x083E,
	    uz_Cyrl_UZ                     = 0x0843,
	    bn_BD                            = 0x0845,
	    mn_Mong_CN                       = 0x0850,
	    sd_PK                            = 0x0859,
	    iu_Latn_CA                       = 0x085d,
	    tmz_Latn_DZ                      = 0x085f,
	    quz_EC                           = 0x086b,

	    /// <summary>
	    /// Opens the sublanguage-3 block: 0x0c00 &gt;&gt; 10 = 3, with primary language 0.
	    /// </summary>
	    LANG_NEUTRAL_CUSTOM_DEFAULT      = 0x0c00,
	    ar_EG                            = 0x0c01,
	    zh_HK                            = 0x0c04,
	    de_AT                            = 0x0c07,
	    en_AU                            = 0x0c09,
	    /// <summary>
	    /// Primary 0x0a, sublanguage 3; the es_ variants run on through es_US, whose 0x540a
	    /// &gt;&gt; 10 = 21.
	    /// </summary>
	    es_ES                            = 0x0c0a,
	    fr_CA                            = 0x0c0c,
	    sr_Cyrl_CS                      = 0x0c1a,
	    se_FI                          = 0x0c3B,
	    quz_PE                           = 0x0c6B,

	    /// <summary>
	    /// Sublanguage 4 (0x1000 &gt;&gt; 10 = 4), with primary language 0.
	    /// </summary>
	    LANG_NEUTRAL_CUSTOM              = 0x1000,
	    ar_LY                            = 0x1001,
	    zh_SG                            = 0x1004,
	    de_LU                            = 0x1007,
	    en_CA                            = 0x1009,
	    es_GT                            = 0x100a,
	    fr_CH                            = 0x100c,
	    hr_BA                            = 0x101a,
	    smj_NO                           = 0x103B,

	    /// <summary>
	    /// Sublanguage 5 with primary language 0; after this, no block opens with a primary-0
	    /// member.
	    /// </summary>
	    LANG_NEUTRAL_CUSTOM_DEFAULT_MUI  = 0x1400,
	    ar_DZ                            = 0x1401,
	    zh_MO                            = 0x1404,
	    de_LI                            = 0x1407,
	    en_NZ                            = 0x1409,
	    es_CR                            = 0x140a,
	    fr_LU                            = 0x140c,
	    bs_Latn_BA                      = 0x141a,
	    smj_SE                         = 0x143B,

	    /// <summary>
	    /// Opens the sublanguage-6 block: 0x1801 &gt;&gt; 10 = 6, with primary 0x01 as in ar_SA.
	    /// </summary>
	    ar_MA                            = 0x1801,
	    en_IE                            = 0x1809,
	    es_PA                            = 0x180a,
	    ar_MC                           = 0x180c,
	    sr_Latn_BA                      = 0x181a,
	    sma_NO                         = 0x183B,

	    /// <summary>
	    /// Sublanguage 7: 0x1C01 &gt;&gt; 10 = 7; mixing upper- and lower-case hex digits does not
	    /// change any value.
	    /// </summary>
	    ar_TN                            = 0x1C01,
 	    en_ZA                            = 0x1c09,
	    es_DO                            = 0x1c0a,
	    sr_Cyrl_BA                      = 0x1c1a,
	    sma_SE                         = 0x1c3B,

	    /// <summary>
	    /// Sublanguage 8: 0x2001 &gt;&gt; 10 = 8.
	    /// </summary>
	    ar_OM                            = 0x2001,
	    el_2_GR                          = 0x2008,
	    en_JM                            = 0x2009,
	    es_VE                            = 0x200a,
	    bs_Cyrl_BA                      = 0x201a,
	    sms_FI                         = 0x203B,

	    ar_YE                            = 0x2401,
	    ar_029                           = 0x2409,
	    es_CO                            = 0x240a,
	    smn_FI                         = 0x243B,

	    ar_SY                            = 0x2801,
	    en_BZ                            = 0x2809,
	    es_PE                            = 0x280a,

	    ar_JO                            = 0x2c01,
	    en_TT                            = 0x2c09,
	    es_AR                            = 0x2c0a,

	    ar_LB                            = 0x3001,
	    en_ZW                            = 0x3009,
	    es_EC                            = 0x300a,

	    ar_KW                            = 0x3401,
	    en_PH                            = 0x3409,
	    es_CL                            = 0x340a,

	    ar_AE                            = 0x3801,
	    es_UY                            = 0x380a,

	    ar_BH                            = 0x3c01,
	    es_PY                            = 0x3c0a,

	    /// <summary>
	    /// Sublanguage 16: 0x4001 &gt;&gt; 10 = 0x10.
	    /// </summary>
	    ar_QA                            = 0x4001,
	    en_IN                            = 0x4009,
	    es_BO                            = 0x400a,

	    en_MY                            = 0x4409,
	    es_SV                            = 0x440a,

	    en_SG                            = 0x4809,
	    es_HN                            = 0x480a,
	    /// <summary>
	    /// es_NI at 0x4C0a, es_PR at 0x500a and es_US at 0x540a carry sublanguages 19, 20 and 21.
	    /// </summary>
	    es_NI                            = 0x4C0a,
	    es_PR                            = 0x500a,
	    es_US                            = 0x540a,

	    /// <summary>
	    /// The highest value: 0x7c04 &gt;&gt; 10 = 31 as the sublanguage, paired with primary 0x04
	    /// as in zh_CHS.
	    /// </summary>
	    zh_Hant                          = 0x7c04
    }
}
