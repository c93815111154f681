/*
 * Builds one fixed, in-memory table of countries and regions, each with a dialing prefix, a short
 * identifier and three names, plus a bindable per-entry selection flag. The static constructor
 * creates the shared List<CountryCode> and fills it through InitCountryCodes the first time the
 * type is touched, and AllCountryCodes hands that same list to every caller. Because callers all
 * see the same instances, setting IsSelected on an entry, which raises a change notification
 * through the base class, is visible everywhere that entry is bound. Neither Name nor Code is
 * unique across the list, so lookups by either field can match more than one entry.
 */
using System.Collections.Generic;

namespace GoogleDataRecovery.Models
{
    /// <summary>
    /// Each instance is one row of the table, and the class also owns the table itself through its
    /// static members, so the list is reached through the type rather than through a separate
    /// registry object.
    /// </summary>
    public class CountryCode : AppService.Core.PropertyChangedBase
    {
        /// <summary>
        /// Short region identifier. Most values are two upper-case letters, but CZE and BIH have
        /// three and Z2 mixes a letter with a digit, so code must not assume a fixed length or
        /// letters only. RU, BR and IT each occur on two separate entries, so a FindAll on Name can
        /// return two rows.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Simplified Chinese name. From the Bhutan entry to the end of InitCountryCodes the list
        /// runs in ascending ordinal (code-point) order of this field, so it is the key that
        /// decides where a new entry belongs in that run.
        /// </summary>
        public string ChineaseName { get; set; }

        /// <summary>
        /// English display name. The forms vary: some use an ampersand (Antigua &amp; Barbuda, St.
        /// Kitts &amp; Nevis), some abbreviate Saint to St., and one is all capitals (KOSOVO), so
        /// matching user input against it needs a case-insensitive comparison to find every entry.
        /// </summary>
        public string EnglishName { get; set; }

        /// <summary>
        /// Name in the place's own language or script, though several entries hold English text
        /// instead (Chad, India, The United States). Some right-to-left values contain the U+200E
        /// left-to-right mark, which counts toward Length, so an ordinal comparison with the same
        /// text typed without the mark returns false.
        /// </summary>
        public string LocalName { get; set; }

        /// <summary>
        /// Dialing prefix kept as a string that includes the leading plus sign, from two characters
        /// ("+1") to four ("+975"), so code reading it cannot assume a fixed width. Many entries
        /// share a value, so mapping a prefix back to one entry is ambiguous; List.Find returns
        /// whichever matching entry was added first.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Backing field for IsSelected; it starts as false, so every entry is unselected when the
        /// static list is first built.
        /// </summary>
        private bool _isSelected;
        /// <summary>
        /// Selection state for data binding. It lives on the shared instance held in
        /// AllCountryCodes, so selecting an entry in one view marks it selected for every other
        /// consumer of the same list.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            // Raises the notification on every assignment, even when the new value equals the old
            // one, so setting true twice runs any listener twice.
            set
            {
                // The field is written before the notification fires, so a listener that reads
                // IsSelected from inside the notification sees the new value.
                _isSelected = value;
                // The property name is passed as a literal string; renaming IsSelected without
                // changing this literal leaves bound listeners waiting for a name that is never
                // raised.
                NotifyOfPropertyChange("IsSelected");
            }
        }

        /// <summary>
        /// Explicit static constructor: the runtime runs it once, before the first access to any
        /// static member or the first instance creation, so AllCountryCodes can never be read
        /// before the list is filled. If it throws, the type fails with TypeInitializationException
        /// for the rest of the process. The new CountryCode() calls inside InitCountryCodes do not
        /// run it again, because the type is already being initialised on this thread.
        /// </summary>
        static CountryCode()
        {
            // The list must exist before InitCountryCodes runs, since that method only calls Add
            // on it; swapping these two lines would throw NullReferenceException during type
            // initialisation.
            lstCountryCode = new List<CountryCode>();
            // Fills the list in one pass; after this returns, the list holds every entry in the
            // order the Add calls appear below.
            InitCountryCodes();
        }

        /// <summary>
        /// Has no initializer, so it is null until the static constructor assigns it; because that
        /// constructor always runs before any static member is used, no caller can observe the
        /// null.
        /// </summary>
        private static List<CountryCode> lstCountryCode;
        /// <summary>
        /// Returns the list object itself, not a copy or a read-only wrapper, so an Add, Remove,
        /// Sort or Clear by any caller changes what every later reader of AllCountryCodes gets,
        /// including the insertion order that first-match lookups rely on.
        /// </summary>
        public static List<CountryCode> AllCountryCodes
        {
            get
            {
                return lstCountryCode;
            }
        }

        /// <summary>
        /// Appends entries in a fixed sequence: six entries (Russia, Brazil, Germany, Italy, United
        /// States, United Kingdom) come first, then the rest run in ascending ordinal order of
        /// ChineaseName. Insertion order is the only order the list has, and first-match lookups by
        /// Code or Name depend on it, since the earlier of two matching entries wins. There is no
        /// check for repeats; each Add creates a new, independent instance.
        /// </summary>
        private static void InitCountryCodes()
        {
            // Heads the six entries placed before the ordered run. This Russia instance is a
            // separate object from the Russia entry at its ordered position further down, so
            // setting IsSelected on one leaves the other unchanged.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "RU",
                LocalName = "Россия",
                Code = "+7",
                ChineaseName = "俄罗斯",
                EnglishName = "Russia"
            });
            // Name "BR" and Code "+55" also occur on a second Brazil instance near the end of the
            // 巴 group; a first-match lookup on either field stops here because this one was added
            // earlier.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "BR",
                LocalName = "Brasil",
                Code = "+55",
                ChineaseName = "巴西",
                EnglishName = "Brazil"
            });
            // Germany occurs only in this head group; there is no 德 entry in the ordered run, so
            // code that processed only the run from Bhutan onward would not see it.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "DE",
                LocalName = "Deutschland",
                Code = "+49",
                ChineaseName = "德国",
                EnglishName = "Germany"
            });
            // A second Italy instance sits under 意 in the ordered run; both carry "+39", so a Code
            // lookup returns this earlier one.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "IT",
                LocalName = "Italia",
                Code = "+39",
                ChineaseName = "意大利",
                EnglishName = "Italy"
            });
            // First entry with Code "+1". More than twenty later entries share it (Guam, Canada,
            // Puerto Rico, Jamaica and others), so Find(c => c.Code == "+1") always returns United
            // States, and only Name tells the others apart.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "US",
                LocalName = "The United States",
                Code = "+1",
                ChineaseName = "美国",
                EnglishName = "United States"
            });
            // First "+44" entry; Guernsey, Jersey and the Isle of Man entry share that prefix and
            // come later, so a first-match lookup on "+44" resolves to United Kingdom. Like
            // Germany, this country occurs only in the head group.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "GB",
                LocalName = "The United Kingdom",
                Code = "+44",
                ChineaseName = "英国",
                EnglishName = "United Kingdom"
            });
            // Start of the run ordered by ChineaseName: 不 (U+4E0D) is the lowest first character
            // in the whole table, and every entry from here to the end compares greater than or
            // equal to the one before it.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "BT",
                LocalName = "Bhutan",
                Code = "+975",
                ChineaseName = "不丹",
                EnglishName = "Bhutan"
            });
            // EnglishName is hyphenated (Timor-Leste) while LocalName is not (Timor Leste), so an
            // exact match on one field does not imply a match on the other.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "TL",
                LocalName = "Timor Leste",
                Code = "+670",
                ChineaseName = "东帝汶",
                EnglishName = "Timor-Leste"
            });
            // LocalName and ChineaseName hold the same text here, as they also do for Japan. 中国
            // sorts first among the four 中 entries because it is a prefix of 中国澳门 and 中国香港, and a
            // prefix orders before any longer string that starts with it.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "CN",
                LocalName = "中国",
                Code = "+86",
                ChineaseName = "中国",
                EnglishName = "China"
            });
            // 中国澳门 sorts before 中国香港 because, after the shared 中国, 澳 (U+6FB3) is below 香 (U+9999).
            // LocalName uses traditional characters, so it differs from ChineaseName and a search
            // across both fields has to try each.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "MO",
                LocalName = "中國澳門",
                Code = "+853",
                ChineaseName = "中国澳门特别行政区",
                EnglishName = "Macau SAR China"
            });
            // LocalName again uses traditional characters (中國) while ChineaseName uses simplified
            // ones (中国); the two fields never compare equal for this entry.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "HK",
                LocalName = "中國香港",
                Code = "+852",
                ChineaseName = "中国香港特别行政区",
                EnglishName = "Hong Kong SAR China"
            });
            // 中非共和国 follows 中国香港 because its second character 非 (U+975E) is above 国 (U+56FD), even
            // though by English name Central African Republic would come before China.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "CF",
                LocalName = "République centrafricaine",
                Code = "+236",
                ChineaseName = "中非共和国",
                EnglishName = "Central African Republic"
            });
            // 丹 (U+4E39) is above 中 (U+4E2D), so Denmark sits right after the four 中 entries;
            // placing it elsewhere would break the ordinal run.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "DK",
                LocalName = "Danmark",
                Code = "+45",
                ChineaseName = "丹麦",
                EnglishName = "Denmark"
            });
            // First of four 乌 entries, which are ordered by their second character: 克, 兹, 干, 拉,
            // giving Ukraine, Uzbekistan, Uganda, Uruguay.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "UA",
                LocalName = "Україна",
                Code = "+380",
                ChineaseName = "乌克兰",
                EnglishName = "Ukraine"
            });
            // Cyrillic is not used here although Ukraine's LocalName above is Cyrillic; LocalName
            // uses whichever script the entry was written in, so script cannot be inferred from
            // neighbouring rows.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "UZ",
                LocalName = "O'zbekiston",
                Code = "+998",
                ChineaseName = "乌兹别克斯坦",
                EnglishName = "Uzbekistan"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "UG",
                LocalName = "Uganda",
                Code = "+256",
                ChineaseName = "乌干达",
                EnglishName = "Uganda"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "UY",
                LocalName = "Uruguay",
                Code = "+598",
                ChineaseName = "乌拉圭",
                EnglishName = "Uruguay"
            });
            // LocalName holds the English form (Chad), so code that expects LocalName to differ
            // from EnglishName, or to be non-Latin, will not hold for this entry.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "TD",
                LocalName = "Chad",
                Code = "+235",
                ChineaseName = "乍得",
                EnglishName = "Chad"
            });
            // First right-to-left LocalName in the run. It has no U+200E mark, unlike Syria and
            // Egypt below, so strings that look alike on screen can still differ in Length and in
            // ordinal comparisons.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "YE",
                LocalName = "اليمن",
                Code = "+967",
                ChineaseName = "也门",
                EnglishName = "Yemen"
            });
            // Armenian script; displaying LocalName needs a font with Armenian glyphs, and the
            // same holds for the Georgian, Sinhala, Lao and Myanmar entries further down.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "AM",
                LocalName = "Հայաստան",
                Code = "+374",
                ChineaseName = "亚美尼亚",
                EnglishName = "Armenia"
            });
            // Hebrew, right-to-left, stored without any directional mark.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "IL",
                LocalName = "ישראל",
                Code = "+972",
                ChineaseName = "以色列",
                EnglishName = "Israel"
            });
            // 伊拉克 precedes 伊朗 in the run because, after the shared 伊, 拉 (U+62C9) is below 朗
            // (U+6717).
            lstCountryCode.Add(new CountryCode()
            {
                Name = "IQ",
                LocalName = "العراق",
                Code = "+964",
                ChineaseName = "伊拉克",
                EnglishName = "Iraq"
            });
            // Persian text in Arabic script without a directional mark; Code "+98" is three
            // characters, one fewer than the neighbouring "+964".
            lstCountryCode.Add(new CountryCode()
            {
                Name = "IR",
                LocalName = "ایران",
                Code = "+98",
                ChineaseName = "伊朗",
                EnglishName = "Iran"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "BZ",
                LocalName = "Belize",
                Code = "+501",
                ChineaseName = "伯利兹",
                EnglishName = "Belize"
            });
            // LocalName (Cabo Verde) and EnglishName (Cape Verde) differ, so a name search has to
            // check both fields to find this entry from either spelling.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "CV",
                LocalName = "Cabo Verde",
                Code = "+238",
                ChineaseName = "佛得角",
                EnglishName = "Cape Verde"
            });
            // Second Russia instance, equal in every field to the head entry but a distinct
            // object, placed at 俄's ordered position. Kazakhstan also carries "+7", so three
            // entries answer to that prefix and a first-match lookup returns the head entry.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "RU",
                LocalName = "Россия",
                Code = "+7",
                ChineaseName = "俄罗斯",
                EnglishName = "Russia"
            });
            // Cyrillic LocalName; its first letter is lower case while most LocalName values start
            // with a capital, so sorting or matching by LocalName should be case-insensitive to
            // place it among the others.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "BG",
                LocalName = "български",
                Code = "+359",
                ChineaseName = "保加利亚",
                EnglishName = "Bulgaria"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "HR",
                LocalName = "Hrvatska",
                Code = "+385",
                ChineaseName = "克罗地亚",
                EnglishName = "Croatia"
            });
            // Shares "+1" with the United States entry, which was added earlier, so a first-match
            // lookup by Code returns United States; Name "GU" is what tells this entry apart.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "GU",
                LocalName = "Guam",
                Code = "+1",
                ChineaseName = "关岛",
                EnglishName = "Guam"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "GM",
                LocalName = "Gambia",
                Code = "+220",
                ChineaseName = "冈比亚",
                EnglishName = "Gambia"
            });
            // LocalName contains non-ASCII letters (ý, ð, Í), so storing or comparing it as ASCII
            // would alter the text.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "IS",
                LocalName = "Lýðveldið Ísland",
                Code = "+354",
                ChineaseName = "冰岛",
                EnglishName = "Iceland"
            });
            // 几内亚 precedes 几内亚比绍 because it is a prefix of it; the same rule puts 印度 before 印度尼西亚
            // later in the run.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "GN",
                LocalName = "Guinée",
                Code = "+224",
                ChineaseName = "几内亚",
                EnglishName = "Guinea"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "GW",
                LocalName = "Guiné-Bissau",
                Code = "+245",
                ChineaseName = "几内亚比绍",
                EnglishName = "Guinea-Bissau"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "LI",
                LocalName = "Liechtenstein",
                Code = "+423",
                ChineaseName = "列支敦士登",
                EnglishName = "Liechtenstein"
            });
            // ChineaseName uses full-width parentheses （ and ） (U+FF08, U+FF09), not ASCII ones,
            // so a search typed with ( and ) will not match. 刚果（布） sorts before 刚果（金） because 布
            // (U+5E03) is below 金 (U+91D1).
            lstCountryCode.Add(new CountryCode()
            {
                Name = "CG",
                LocalName = "République du Congo",
                Code = "+242",
                ChineaseName = "刚果（布）",
                EnglishName = "Congo - Brazzaville"
            });
            // Same full-width parentheses as the entry above; LocalName is the longest French name
            // in the table, so any fixed-width display column must allow for it.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "CD",
                LocalName = "La République Démocratique du Congo",
                Code = "+243",
                ChineaseName = "刚果（金）",
                EnglishName = "Congo - Kinshasa"
            });
            // 利比亚 sorts before 利比里亚 because, after the shared 利比, 亚 (U+4E9A) is below 里 (U+91CC).
            lstCountryCode.Add(new CountryCode()
            {
                Name = "LY",
                LocalName = "ليبيا",
                Code = "+218",
                ChineaseName = "利比亚",
                EnglishName = "Libya"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "LR",
                LocalName = "Liberia",
                Code = "+231",
                ChineaseName = "利比里亚",
                EnglishName = "Liberia"
            });
            // Canada shares "+1" with the United States and sits later, so a Code lookup never
            // reaches it by first match; Name "CA" separates the two.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "CA",
                LocalName = "Canada",
                Code = "+1",
                ChineaseName = "加拿大",
                EnglishName = "Canada"
            });
            // Start of the three 加 entries, ordered by second character 拿, 纳, 蓬; Canada comes just
            // before for the same reason.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "GH",
                LocalName = "Ghana",
                Code = "+233",
                ChineaseName = "加纳",
                EnglishName = "Ghana"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "GA",
                LocalName = "La République Gabonaise",
                Code = "+241",
                ChineaseName = "加蓬",
                EnglishName = "Gabon"
            });
            // 匈 (U+5308) follows the 加 group (U+52A0), which is why Hungary sits between Gabon and
            // the Northern Mariana Islands.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "HU",
                LocalName = "Magyarország",
                Code = "+36",
                ChineaseName = "匈牙利",
                EnglishName = "Hungary"
            });
            // LocalName and EnglishName are identical here and Code is "+1", shared with the
            // United States, which is added earlier.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "MP",
                LocalName = "Northern Mariana Islands",
                Code = "+1",
                ChineaseName = "北马里亚纳群岛",
                EnglishName = "Northern Mariana Islands"
            });
            // 南苏丹 precedes 南非 because their second characters 苏 (U+82CF) and 非 (U+975E) compare in
            // that order.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "SS",
                LocalName = "The Republic of South Sudan",
                Code = "+211",
                ChineaseName = "南苏丹",
                EnglishName = "South Sudan"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "ZA",
                LocalName = "The Republic of South Africa",
                Code = "+27",
                ChineaseName = "南非",
                EnglishName = "South Africa"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "BW",
                LocalName = "Botswana",
                Code = "+267",
                ChineaseName = "博茨瓦纳",
                EnglishName = "Botswana"
            });
            // Arabic LocalName without a directional mark, unlike Syria and Kuwait.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "QA",
                LocalName = "قطر",
                Code = "+974",
                ChineaseName = "卡塔尔",
                EnglishName = "Qatar"
            });
            // LocalName contains an apostrophe, so any code that embeds LocalName in quoted text
            // or a query string needs to escape it.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "RW",
                LocalName = "Repubulika y'u Rwanda",
                Code = "+250",
                ChineaseName = "卢旺达",
                EnglishName = "Rwanda"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "LU",
                LocalName = "Groussherzogtum Lëtzebuerg",
                Code = "+352",
                ChineaseName = "卢森堡",
                EnglishName = "Luxembourg"
            });
            // LocalName is English here. 印度 is a prefix of 印度尼西亚, so India comes before Indonesia
            // in the run.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "IN",
                LocalName = "India",
                Code = "+91",
                ChineaseName = "印度",
                EnglishName = "India"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "ID",
                LocalName = "Republik Indonesia",
                Code = "+62",
                ChineaseName = "印度尼西亚",
                EnglishName = "Indonesia"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "GT",
                LocalName = "República de Guatemala",
                Code = "+502",
                ChineaseName = "危地马拉",
                EnglishName = "Guatemala"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "EC",
                LocalName = "República del Ecuador",
                Code = "+593",
                ChineaseName = "厄瓜多尔",
                EnglishName = "Ecuador"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "ER",
                LocalName = "The State of Eritrea",
                Code = "+291",
                ChineaseName = "厄立特里亚",
                EnglishName = "Eritrea"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "SY",
                LocalName = "الجمهوريّة العربيّة السّوريّة\u200E",
                Code = "+963",
                ChineaseName = "叙利亚",
                EnglishName = "Syria"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "CU",
                LocalName = "La República de Cuba",
                Code = "+53",
                ChineaseName = "古巴",
                EnglishName = "Cuba"
            });
            // LocalName uses traditional 台灣 and ChineaseName simplified 台湾, so the two fields
            // differ for the same place.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "TW",
                LocalName = "台灣",
                Code = "+886",
                ChineaseName = "台湾",
                EnglishName = "Taiwan"
            });
            // 吉尔吉斯斯坦 precedes 吉布提 because 尔 (U+5C14) is below 布 (U+5E03).
            lstCountryCode.Add(new CountryCode()
            {
                Name = "KG",
                LocalName = "Кыргызская Республика",
                Code = "+996",
                ChineaseName = "吉尔吉斯斯坦",
                EnglishName = "Kyrgyzstan"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "DJ",
                LocalName = "La République de Djibouti",
                Code = "+253",
                ChineaseName = "吉布提",
                EnglishName = "Djibouti"
            });
            // Third entry with "+7", after both Russia instances; a first-match lookup on that
            // prefix cannot reach Kazakhstan, so Name "KZ" is needed to select it.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "KZ",
                LocalName = "Қазақстан",
                Code = "+7",
                ChineaseName = "哈萨克斯坦",
                EnglishName = "Kazakhstan"
            });
            // 哥伦比亚 precedes 哥斯达黎加 because 伦 (U+4F26) is below 斯 (U+65AF).
            lstCountryCode.Add(new CountryCode()
            {
                Name = "CO",
                LocalName = "República de Colombia",
                Code = "+57",
                ChineaseName = "哥伦比亚",
                EnglishName = "Colombia"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "CR",
                LocalName = "La República de Costa Rica",
                Code = "+506",
                ChineaseName = "哥斯达黎加",
                EnglishName = "Costa Rica"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "CM",
                LocalName = "République du Cameroun",
                Code = "+237",
                ChineaseName = "喀麦隆",
                EnglishName = "Cameroon"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "TV",
                LocalName = "Tuvalu",
                Code = "+688",
                ChineaseName = "图瓦卢",
                EnglishName = "Tuvalu"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "TM",
                LocalName = "Түркменистан",
                Code = "+993",
                ChineaseName = "土库曼斯坦",
                EnglishName = "Turkmenistan"
            });
            // 土库曼斯坦 precedes 土耳其 because 库 (U+5E93) is below 耳 (U+8033).
            lstCountryCode.Add(new CountryCode()
            {
                Name = "TR",
                LocalName = "Türkiye Cumhuriyeti",
                Code = "+90",
                ChineaseName = "土耳其",
                EnglishName = "Turkey"
            });
            // First of nine 圣 entries, ordered by second character 卢, 基, 多, 巴, 文, 皮, 诞, 赫, 马. Code
            // "+1" is shared with the United States, which is added earlier.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "LC",
                LocalName = "Saint Lucia",
                Code = "+1",
                ChineaseName = "圣卢西亚",
                EnglishName = "St. Lucia"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "KN",
                LocalName = "The Federation of Saint Kitts and Nevis",
                Code = "+1",
                ChineaseName = "圣基茨和尼维斯",
                EnglishName = "St. Kitts & Nevis"
            });
            // LocalName and EnglishName both contain accented letters (ã, é, í), so comparisons
            // that strip or fold accents give different results from ordinal ones here.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "ST",
                LocalName = "República Democrática de São Tomé e Príncipe",
                Code = "+239",
                ChineaseName = "圣多美和普林西比",
                EnglishName = "São Tomé & Príncipe"
            });
            // First "+590" entry; St. Martin and Guadeloupe share it later, so a first-match
            // lookup on that prefix returns St. Barthélemy.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "BL",
                LocalName = "Saint Barthelemy",
                Code = "+590",
                ChineaseName = "圣巴泰勒米",
                EnglishName = "St. Barthélemy"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "VC",
                LocalName = "Saint Vincent and the Grenadines",
                Code = "+1",
                ChineaseName = "圣文森特和格林纳丁斯",
                EnglishName = "St. Vincent & Grenadines"
            });
            // LocalName is partly lower case ("st pierre and miquelon"), so a case-sensitive
            // comparison against the capitalised form returns false.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "PM",
                LocalName = "The Islands of st pierre and miquelon",
                Code = "+508",
                ChineaseName = "圣皮埃尔和密克隆群岛",
                EnglishName = "St. Pierre & Miquelon"
            });
            // First "+61" entry, ahead of Australia and the Cocos Islands because the run follows
            // ChineaseName (圣 before 澳 and 科), not the English name; Find(c => c.Code == "+61")
            // therefore returns Christmas Island.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "CX",
                LocalName = "The Territory of Christmas Island",
                Code = "+61",
                ChineaseName = "圣诞岛",
                EnglishName = "Christmas Island"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "SH",
                LocalName = "Saint Helena",
                Code = "+290",
                ChineaseName = "圣赫勒拿",
                EnglishName = "St. Helena"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "SM",
                LocalName = "Repubblica di San Marino",
                Code = "+378",
                ChineaseName = "圣马力诺",
                EnglishName = "San Marino"
            });
            // 圭 (U+572D) follows the 圣 group (U+5723), which is why Guyana comes straight after
            // San Marino.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "GY",
                LocalName = "Cooperative Republic of Guyana",
                Code = "+592",
                ChineaseName = "圭亚那",
                EnglishName = "Guyana"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "TZ",
                LocalName = "The United Republic of Tanzania",
                Code = "+255",
                ChineaseName = "坦桑尼亚",
                EnglishName = "Tanzania"
            });
            // LocalName ends in U+200E as Syria's does; entries with and without the mark are
            // interleaved through the table, so any trimming of directional marks has to be
            // applied to each string.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "EG",
                LocalName = "جمهوريّة مصرالعربيّة\u200E",
                Code = "+20",
                ChineaseName = "埃及",
                EnglishName = "Egypt"
            });
            // 埃及 precedes 埃塞俄比亚 because 及 (U+53CA) is below 塞 (U+585E).
            lstCountryCode.Add(new CountryCode()
            {
                Name = "ET",
                LocalName = "The Federal Democratic Republic of Ethiopia",
                Code = "+251",
                ChineaseName = "埃塞俄比亚",
                EnglishName = "Ethiopia"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "KI",
                LocalName = "The Republic of Kiribati",
                Code = "+686",
                ChineaseName = "基里巴斯",
                EnglishName = "Kiribati"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "TJ",
                LocalName = "Ҷумҳурии Тоҷикистон",
                Code = "+992",
                ChineaseName = "塔吉克斯坦",
                EnglishName = "Tajikistan"
            });
            // First of five 塞 entries, ordered by second character 内, 尔, 拉, 浦, 舌.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "SN",
                LocalName = "The Republic of Senegal",
                Code = "+221",
                ChineaseName = "塞内加尔",
                EnglishName = "Senegal"
            });
            // Cyrillic LocalName; Serbian text here and the Latin Croatian text earlier use
            // different scripts even for related names.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "RS",
                LocalName = "Република Србија",
                Code = "+381",
                ChineaseName = "塞尔维亚",
                EnglishName = "Serbia"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "SL",
                LocalName = "The Republic of Sierra Leone",
                Code = "+232",
                ChineaseName = "塞拉利昂",
                EnglishName = "Sierra Leone"
            });
            // Greek script, as is Greece's LocalName further down.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "CY",
                LocalName = "Κύπρος",
                Code = "+357",
                ChineaseName = "塞浦路斯",
                EnglishName = "Cyprus"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "SC",
                LocalName = "Republic of Seychelles",
                Code = "+248",
                ChineaseName = "塞舌尔",
                EnglishName = "Seychelles"
            });
            // 墨 (U+58A8) follows 塞 (U+585E), closing the 塞 group.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "MX",
                LocalName = "Los Estados Unidos Mexicanos",
                Code = "+52",
                ChineaseName = "墨西哥",
                EnglishName = "Mexico"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "TG",
                LocalName = "République Togolaise",
                Code = "+228",
                ChineaseName = "多哥",
                EnglishName = "Togo"
            });
            // 多米尼克 precedes 多米尼加共和国 because, after the shared 多米尼, 克 (U+514B) is below 加 (U+52A0).
            // Both share "+1" with the United States.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "DM",
                LocalName = "The Commonwealth of Dominica",
                Code = "+1",
                ChineaseName = "多米尼克",
                EnglishName = "Dominica"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "DO",
                LocalName = "The Dominican Republic",
                Code = "+1",
                ChineaseName = "多米尼加共和国",
                EnglishName = "Dominican Republic"
            });
            // First "+358" entry; Finland comes much later under 芬, so a Code lookup for "+358"
            // returns Åland Islands, not Finland.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "AX",
                LocalName = "Ahvenanmaa",
                Code = "+358",
                ChineaseName = "奥兰群岛",
                EnglishName = "Åland Islands"
            });
            // 奥兰群岛 precedes 奥地利 because 兰 (U+5170) is below 地 (U+5730).
            lstCountryCode.Add(new CountryCode()
            {
                Name = "AT",
                LocalName = "Republik Österreich",
                Code = "+43",
                ChineaseName = "奥地利",
                EnglishName = "Austria"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "VE",
                LocalName = "República Bolivariana de Venezuela",
                Code = "+58",
                ChineaseName = "委内瑞拉",
                EnglishName = "Venezuela"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "BD",
                LocalName = "Gônôprôjatôntri Bangladesh",
                Code = "+880",
                ChineaseName = "孟加拉国",
                EnglishName = "Bangladesh"
            });
            // First of four 安 entries, ordered by second character 哥, 圭, 提, 道.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "AO",
                LocalName = "República de Angola",
                Code = "+244",
                ChineaseName = "安哥拉",
                EnglishName = "Angola"
            });
            // Shares "+1" with the United States; LocalName equals EnglishName.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "AI",
                LocalName = "Anguilla",
                Code = "+1",
                ChineaseName = "安圭拉",
                EnglishName = "Anguilla"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "AG",
                LocalName = "Antigua and Barbuda",
                Code = "+1",
                ChineaseName = "安提瓜和巴布达",
                EnglishName = "Antigua & Barbuda"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "AD",
                LocalName = "Principat d'Andorra",
                Code = "+376",
                ChineaseName = "安道尔",
                EnglishName = "Andorra"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "FM",
                LocalName = "Micronesia",
                Code = "+691",
                ChineaseName = "密克罗尼西亚",
                EnglishName = "Micronesia"
            });
            // First of four 尼 entries: 尼加拉瓜, 尼日利亚, 尼日尔, 尼泊尔. 尼日利亚 precedes 尼日尔 because 利 (U+5229)
            // is below 尔 (U+5C14).
            lstCountryCode.Add(new CountryCode()
            {
                Name = "NI",
                LocalName = "The Republic of Nicaragua",
                Code = "+505",
                ChineaseName = "尼加拉瓜",
                EnglishName = "Nicaragua"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "NG",
                LocalName = "Federal Republic of Nigeria",
                Code = "+234",
                ChineaseName = "尼日利亚",
                EnglishName = "Nigeria"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "NE",
                LocalName = "The Republic of Niger",
                Code = "+227",
                ChineaseName = "尼日尔",
                EnglishName = "Niger"
            });
            // Devanagari LocalName; it needs a font with Devanagari glyphs to display.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "NP",
                LocalName = "नेपाल",
                Code = "+977",
                ChineaseName = "尼泊尔",
                EnglishName = "Nepal"
            });
            // LocalName ends with two U+200E marks, so Length is two greater than the visible
            // letters, and removing only one mark still leaves it unequal to a mark-free copy.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "PS",
                LocalName = "فلسطين\u200E\u200E",
                Code = "+970",
                ChineaseName = "巴勒斯坦领土",
                EnglishName = "Palestinian Territories"
            });
            // First of nine 巴 entries, ordered by second character 勒, 哈, 基, 巴, 布, 拉, 拿, 林, 西; that
            // is why the Bahamas sits between the Palestinian Territories and Pakistan.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "BS",
                LocalName = "Commonwealth of the Bahamas",
                Code = "+1",
                ChineaseName = "巴哈马",
                EnglishName = "Bahamas"
            });
            // Urdu text in Arabic script without a directional mark.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "PK",
                LocalName = "پاکستان",
                Code = "+92",
                ChineaseName = "巴基斯坦",
                EnglishName = "Pakistan"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "BB",
                LocalName = "Barbados",
                Code = "+1",
                ChineaseName = "巴巴多斯",
                EnglishName = "Barbados"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "PG",
                LocalName = "The Independent State of Papua New Guinea",
                Code = "+675",
                ChineaseName = "巴布亚新几内亚",
                EnglishName = "Papua New Guinea"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "PY",
                LocalName = "República del Paraguay",
                Code = "+595",
                ChineaseName = "巴拉圭",
                EnglishName = "Paraguay"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "PA",
                LocalName = "La República de Panamá",
                Code = "+507",
                ChineaseName = "巴拿马",
                EnglishName = "Panama"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "BH",
                LocalName = "البحرين",
                Code = "+973",
                ChineaseName = "巴林",
                EnglishName = "Bahrain"
            });
            // Second Brazil instance, at 巴西's ordered place as the last 巴 entry; it has its own
            // IsSelected, independent of the head entry.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "BR",
                LocalName = "Brasil",
                Code = "+55",
                ChineaseName = "巴西",
                EnglishName = "Brazil"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "BF",
                LocalName = "Burkina Faso",
                Code = "+226",
                ChineaseName = "布基纳法索",
                EnglishName = "Burkina Faso"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "BI",
                LocalName = "The Republic of Burundi",
                Code = "+257",
                ChineaseName = "布隆迪",
                EnglishName = "Burundi"
            });
            // Greek LocalName; GR uses the same script as Cyprus earlier.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "GR",
                LocalName = "Ελληνική Δημοκρατία",
                Code = "+30",
                ChineaseName = "希腊",
                EnglishName = "Greece"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "PW",
                LocalName = "The Republic of Palau",
                Code = "+680",
                ChineaseName = "帕劳",
                EnglishName = "Palau"
            });
            // 库克群岛 precedes 库拉索 because 克 (U+514B) is below 拉 (U+62C9).
            lstCountryCode.Add(new CountryCode()
            {
                Name = "CK",
                LocalName = "The Cook Islands",
                Code = "+682",
                ChineaseName = "库克群岛",
                EnglishName = "Cook Islands"
            });
            // First "+599" entry; the Caribisch Nederland entry later shares it, so a first-match
            // lookup on that prefix returns Curaçao.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "CW",
                LocalName = "Curaçao",
                Code = "+599",
                ChineaseName = "库拉索",
                EnglishName = "Curaçao"
            });
            // Shares "+1" with the United States, added earlier.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "KY",
                LocalName = "Cayman Islands",
                Code = "+1",
                ChineaseName = "开曼群岛",
                EnglishName = "Cayman Islands"
            });
            // Second Italy instance, at 意's ordered place and equal field for field to the head
            // one, so FindAll on Name "IT" returns two entries.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "IT",
                LocalName = "Italia",
                Code = "+39",
                ChineaseName = "意大利",
                EnglishName = "Italy"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "SB",
                LocalName = "Solomon Islands",
                Code = "+677",
                ChineaseName = "所罗门群岛",
                EnglishName = "Solomon Islands"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "TK",
                LocalName = "Tokelau",
                Code = "+690",
                ChineaseName = "托克劳",
                EnglishName = "Tokelau"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "LV",
                LocalName = "Latvijas Republika",
                Code = "+371",
                ChineaseName = "拉脱维亚",
                EnglishName = "Latvia"
            });
            // First "+47" entry; Svalbard & Jan Mayen shares it and comes later.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "NO",
                LocalName = "Kongeriket Norge",
                Code = "+47",
                ChineaseName = "挪威",
                EnglishName = "Norway"
            });
            // Name has three letters (CZE), unlike its two-letter neighbours, so code that
            // truncates Name to two characters would turn it into CZ.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "CZE",
                LocalName = "Česká republika",
                Code = "+420",
                ChineaseName = "捷克",
                EnglishName = "Czech Republic"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "MD",
                LocalName = "Republica Moldova",
                Code = "+373",
                ChineaseName = "摩尔多瓦",
                EnglishName = "Moldova"
            });
            // LocalName ends in U+200E, like Syria and Egypt.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "MA",
                LocalName = "المملكة المغربية\u200E",
                Code = "+212",
                ChineaseName = "摩洛哥",
                EnglishName = "Morocco"
            });
            // 摩尔多瓦, 摩洛哥 and 摩纳哥 are ordered by second character 尔, 洛, 纳.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "MC",
                LocalName = "La Principauté de Monaco",
                Code = "+377",
                ChineaseName = "摩纳哥",
                EnglishName = "Monaco"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "BN",
                LocalName = "Negara Brunei Darussalam",
                Code = "+673",
                ChineaseName = "文莱",
                EnglishName = "Brunei"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "FJ",
                LocalName = "Matanitu Tugalala o Viti",
                Code = "+679",
                ChineaseName = "斐济",
                EnglishName = "Fiji"
            });
            // First of five 斯 entries; 斯洛伐克 precedes 斯洛文尼亚 because, after 斯洛, 伐 (U+4F10) is below
            // 文 (U+6587).
            lstCountryCode.Add(new CountryCode()
            {
                Name = "SZ",
                LocalName = "The Kingdom of Swaziland",
                Code = "+268",
                ChineaseName = "斯威士兰",
                EnglishName = "Swaziland"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "SK",
                LocalName = "Slovenská republika",
                Code = "+421",
                ChineaseName = "斯洛伐克",
                EnglishName = "Slovakia"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "SI",
                LocalName = "Republika Slovenija",
                Code = "+386",
                ChineaseName = "斯洛文尼亚",
                EnglishName = "Slovenia"
            });
            // Second "+47" entry, after Norway. LocalName has no spaces, so splitting it on spaces
            // yields a single token.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "SJ",
                LocalName = "SvalbardogJanMayen",
                Code = "+47",
                ChineaseName = "斯瓦尔巴和扬马延",
                EnglishName = "Svalbard & Jan Mayen"
            });
            // LocalName contains U+200D, the zero-width joiner, inside the Sinhala text; it joins
            // the adjacent letters into one rendered form, so removing it changes both Length and
            // how the text is drawn.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "LK",
                LocalName = "ශ්\u200Dරී ලංකාව",
                Code = "+94",
                ChineaseName = "斯里兰卡",
                EnglishName = "Sri Lanka"
            });
            // 新加坡, 新喀里多尼亚 and 新西兰 are ordered by second character 加, 喀, 西.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "SG",
                LocalName = "Singapore",
                Code = "+65",
                ChineaseName = "新加坡",
                EnglishName = "Singapore"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "NC",
                LocalName = "Nouvelle-Calédonie",
                Code = "+687",
                ChineaseName = "新喀里多尼亚",
                EnglishName = "New Caledonia"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "NZ",
                LocalName = "New Zealand",
                Code = "+64",
                ChineaseName = "新西兰",
                EnglishName = "New Zealand"
            });
            // LocalName and ChineaseName hold the same text, as for China.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "JP",
                LocalName = "日本",
                Code = "+81",
                ChineaseName = "日本",
                EnglishName = "Japan"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "CL",
                LocalName = "República de Chile",
                Code = "+56",
                ChineaseName = "智利",
                EnglishName = "Chile"
            });
            // Hangul LocalName, as for South Korea near the end of the run.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "KP",
                LocalName = "조선민주주의인민공화국",
                Code = "+850",
                ChineaseName = "朝鲜",
                EnglishName = "North Korea"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "KH",
                LocalName = "Kingdom of Cambodia",
                Code = "+855",
                ChineaseName = "柬埔寨",
                EnglishName = "Cambodia"
            });
            // Shares "+44" with the United Kingdom head entry, so a Code lookup returns that entry
            // instead; Name "GG" selects this one.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "GG",
                LocalName = "Guernsey",
                Code = "+44",
                ChineaseName = "根西岛",
                EnglishName = "Guernsey"
            });
            // First of three 格 entries, ordered by second character 林, 陵, 鲁.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "GD",
                LocalName = "Grenada",
                Code = "+1",
                ChineaseName = "格林纳达",
                EnglishName = "Grenada"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "GL",
                LocalName = "Kalaallit Nunaat",
                Code = "+299",
                ChineaseName = "格陵兰",
                EnglishName = "Greenland"
            });
            // Georgian script; needs a font with Georgian glyphs to display.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "GE",
                LocalName = "საქართველო",
                Code = "+995",
                ChineaseName = "格鲁吉亚",
                EnglishName = "Georgia"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "VA",
                LocalName = "Status Civitatis Vaticanae",
                Code = "+379",
                ChineaseName = "梵蒂冈",
                EnglishName = "Vatican City"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "BE",
                LocalName = "België",
                Code = "+32",
                ChineaseName = "比利时",
                EnglishName = "Belgium"
            });
            // Arabic LocalName without a directional mark; 毛里塔尼亚 precedes 毛里求斯 because 塔 (U+5854)
            // is below 求 (U+6C42).
            lstCountryCode.Add(new CountryCode()
            {
                Name = "MR",
                LocalName = "موريتانيا",
                Code = "+222",
                ChineaseName = "毛里塔尼亚",
                EnglishName = "Mauritania"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "MU",
                LocalName = "The Republic of Mauritius",
                Code = "+230",
                ChineaseName = "毛里求斯",
                EnglishName = "Mauritius"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "TO",
                LocalName = "The Kingdom of Tonga",
                Code = "+676",
                ChineaseName = "汤加",
                EnglishName = "Tonga"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "SA",
                LocalName = "مملكة عربية سعودية",
                Code = "+966",
                ChineaseName = "沙特阿拉伯",
                EnglishName = "Saudi Arabia"
            });
            // Start of five 法 entries: 法国, then three 法属 entries ordered by third character 圣, 圭,
            // 波, then 法罗群岛.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "FR",
                LocalName = "Française",
                Code = "+33",
                ChineaseName = "法国",
                EnglishName = "France"
            });
            // Second "+590" entry, after St. Barthélemy.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "MF",
                LocalName = "Saint-Martin",
                Code = "+590",
                ChineaseName = "法属圣马丁",
                EnglishName = "St. Martin"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "GF",
                LocalName = "Guyane française",
                Code = "+594",
                ChineaseName = "法属圭亚那",
                EnglishName = "French Guiana"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "PF",
                LocalName = "Polynésie française",
                Code = "+689",
                ChineaseName = "法属波利尼西亚",
                EnglishName = "French Polynesia"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "FO",
                LocalName = "Føroyar",
                Code = "+298",
                ChineaseName = "法罗群岛",
                EnglishName = "Faroe Islands"
            });
            // First of three 波 entries, ordered by second character 兰, 多, 斯.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "PL",
                LocalName = "Rzeczpospolita Polska",
                Code = "+48",
                ChineaseName = "波兰",
                EnglishName = "Poland"
            });
            // Shares "+1" with the United States, added earlier.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "PR",
                LocalName = "Puerto Rico",
                Code = "+1",
                ChineaseName = "波多黎各",
                EnglishName = "Puerto Rico"
            });
            // Name has three letters (BIH), like CZE, so Name length varies within the table.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "BIH",
                LocalName = "Bosna i Hercegovina",
                Code = "+387",
                ChineaseName = "波斯尼亚和黑塞哥维纳",
                EnglishName = "Bosnia and Herzegovina"
            });
            // Thai script; needs a font with Thai glyphs to display.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "TH",
                LocalName = "ราชอาณาจักรไทย",
                Code = "+66",
                ChineaseName = "泰国",
                EnglishName = "Thailand"
            });
            // Third "+44" entry, after the United Kingdom and Guernsey.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "JE",
                LocalName = "Jersey",
                Code = "+44",
                ChineaseName = "泽西岛",
                EnglishName = "Jersey"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "ZW",
                LocalName = "Zimbabwe",
                Code = "+263",
                ChineaseName = "津巴布韦",
                EnglishName = "Zimbabwe"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "HN",
                LocalName = "República de Honduras",
                Code = "+504",
                ChineaseName = "洪都拉斯",
                EnglishName = "Honduras"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "HT",
                LocalName = "République d'Haïti",
                Code = "+509",
                ChineaseName = "海地",
                EnglishName = "Haiti"
            });
            // Shares "+61" with Christmas Island, which comes earlier, so a first-match lookup by
            // Code returns that entry rather than Australia.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "AU",
                LocalName = "Australia",
                Code = "+61",
                ChineaseName = "澳大利亚",
                EnglishName = "Australia"
            });
            // LocalName mixes a lower-case letter with a following capital (hÉireann), so
            // title-casing it changes its spelling.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "IE",
                LocalName = "Poblacht na hÉireann",
                Code = "+353",
                ChineaseName = "爱尔兰",
                EnglishName = "Ireland"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "EE",
                LocalName = "Eesti Vabariik",
                Code = "+372",
                ChineaseName = "爱沙尼亚",
                EnglishName = "Estonia"
            });
            // First of three entries after 澳 (Australia, Ireland, Estonia come before) whose Code
            // is "+1"-shared, here Jamaica; the United States still wins a first-match lookup.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "JM",
                LocalName = "Jamaica",
                Code = "+1",
                ChineaseName = "牙买加",
                EnglishName = "Jamaica"
            });
            // 特克斯和凯科斯群岛 precedes 特立尼达和多巴哥 because 克 (U+514B) is below 立 (U+7ACB).
            lstCountryCode.Add(new CountryCode()
            {
                Name = "TC",
                LocalName = "The Turks and Caicos Islands",
                Code = "+1",
                ChineaseName = "特克斯和凯科斯群岛",
                EnglishName = "Turks & Caicos Islands"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "TT",
                LocalName = "Republic of Trinidad and Tobago",
                Code = "+1",
                ChineaseName = "特立尼达和多巴哥",
                EnglishName = "Trinidad & Tobago"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "BO",
                LocalName = "Estado Plurinacional de Bolivia",
                Code = "+591",
                ChineaseName = "玻利维亚",
                EnglishName = "Bolivia"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "NR",
                LocalName = "Ripublik Naoero",
                Code = "+674",
                ChineaseName = "瑙鲁",
                EnglishName = "Nauru"
            });
            // 瑞典 precedes 瑞士 because 典 (U+5178) is below 士 (U+58EB).
            lstCountryCode.Add(new CountryCode()
            {
                Name = "SE",
                LocalName = "Konungariket Sverige",
                Code = "+46",
                ChineaseName = "瑞典",
                EnglishName = "Sweden"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "CH",
                LocalName = "Schweizerische Eidgenossenschaft",
                Code = "+41",
                ChineaseName = "瑞士",
                EnglishName = "Switzerland"
            });
            // Third "+590" entry, after St. Barthélemy and St. Martin.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "GP",
                LocalName = "Guadeloupe",
                Code = "+590",
                ChineaseName = "瓜德罗普",
                EnglishName = "Guadeloupe"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "WF",
                LocalName = "Wallis et Futuna",
                Code = "+681",
                ChineaseName = "瓦利斯和富图纳",
                EnglishName = "Wallis & Futuna"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "VU",
                LocalName = "The Republic of Vanuatu",
                Code = "+678",
                ChineaseName = "瓦努阿图",
                EnglishName = "Vanuatu"
            });
            // First "+262" entry; Mayotte shares it under 马 near the end.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "RE",
                LocalName = "La Réunion",
                Code = "+262",
                ChineaseName = "留尼汪",
                EnglishName = "Réunion"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "BY",
                LocalName = "Республика Беларусь",
                Code = "+375",
                ChineaseName = "白俄罗斯",
                EnglishName = "Belarus"
            });
            // 白 (U+767D) and 百 (U+767E) are adjacent code points, which is why Belarus and Bermuda
            // sit next to each other.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "BM",
                LocalName = "Bermuda",
                Code = "+1",
                ChineaseName = "百慕大",
                EnglishName = "Bermuda"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "GI",
                LocalName = "Gibraltar",
                Code = "+350",
                ChineaseName = "直布罗陀",
                EnglishName = "Gibraltar"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "FK",
                LocalName = "Falkland Islands",
                Code = "+500",
                ChineaseName = "福克兰群岛",
                EnglishName = "Falkland Islands"
            });
            // LocalName ends in U+200E, like Syria.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "KW",
                LocalName = "دولة الكويت\u200E",
                Code = "+965",
                ChineaseName = "科威特",
                EnglishName = "Kuwait"
            });
            // Start of five 科 entries, ordered by second character 威, 摩, 特, 科, 索.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "KM",
                LocalName = "Union des Comores",
                Code = "+269",
                ChineaseName = "科摩罗",
                EnglishName = "Comoros"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "CI",
                LocalName = "Côte d'Ivoire",
                Code = "+225",
                ChineaseName = "科特迪瓦",
                EnglishName = "Côte d’Ivoire"
            });
            // ChineaseName uses the same full-width parentheses as the Congo entries. Third "+61"
            // entry, after Christmas Island and Australia.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "CC",
                LocalName = "Cocos Islands",
                Code = "+61",
                ChineaseName = "科科斯（基林）群岛",
                EnglishName = "Cocos (Keeling) Islands"
            });
            // EnglishName is all capitals, so an ordinal comparison against "Kosovo" returns
            // false; Name is YK.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "YK",
                LocalName = "Kosovës",
                Code = "+383",
                ChineaseName = "科索沃",
                EnglishName = "KOSOVO"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "PE",
                LocalName = "La República del Perú",
                Code = "+51",
                ChineaseName = "秘鲁",
                EnglishName = "Peru"
            });
            // LocalName ends in U+200E, like Syria.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "TN",
                LocalName = "الجمهورية التونسية\u200E",
                Code = "+216",
                ChineaseName = "突尼斯",
                EnglishName = "Tunisia"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "LT",
                LocalName = "Lietuvos Respublika",
                Code = "+370",
                ChineaseName = "立陶宛",
                EnglishName = "Lithuania"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "SO",
                LocalName = "Somalia",
                Code = "+252",
                ChineaseName = "索马里",
                EnglishName = "Somalia"
            });
            // Arabic LocalName without a directional mark, though it carries combining vowel signs
            // that also count toward Length.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "JO",
                LocalName = "المملكة الأردنّيّة الهاشميّة",
                Code = "+962",
                ChineaseName = "约旦",
                EnglishName = "Jordan"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "NA",
                LocalName = "The Republic of Namibia",
                Code = "+264",
                ChineaseName = "纳米比亚",
                EnglishName = "Namibia"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "NU",
                LocalName = "Niue",
                Code = "+683",
                ChineaseName = "纽埃",
                EnglishName = "Niue"
            });
            // Myanmar script; needs a font with Myanmar glyphs to display.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "MM",
                LocalName = "မြန်မာ",
                Code = "+95",
                ChineaseName = "缅甸",
                EnglishName = "Myanmar"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "RO",
                LocalName = "România",
                Code = "+40",
                ChineaseName = "罗马尼亚",
                EnglishName = "Romania"
            });
            // 美属维尔京群岛 precedes 美属萨摩亚 because 维 (U+7EF4) is below 萨 (U+8428). Both share "+1" with
            // the United States, which is the only 美 entry in the head group.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "VI",
                LocalName = "The United States Virgin Islands",
                Code = "+1",
                ChineaseName = "美属维尔京群岛",
                EnglishName = "U.S. Virgin Islands"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "AS",
                LocalName = "American Samoa",
                Code = "+1",
                ChineaseName = "美属萨摩亚",
                EnglishName = "American Samoa"
            });
            // Lao script; needs a font with Lao glyphs to display.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "LA",
                LocalName = "ເມືອງລາວ",
                Code = "+856",
                ChineaseName = "老挝",
                EnglishName = "Laos"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "KE",
                LocalName = "The Republic of Kenya",
                Code = "+254",
                ChineaseName = "肯尼亚",
                EnglishName = "Kenya"
            });
            // Shares "+358" with the Åland Islands, which come earlier, so a first-match lookup by
            // Code returns that entry, not Finland.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "FI",
                LocalName = "Suomen tasavalta",
                Code = "+358",
                ChineaseName = "芬兰",
                EnglishName = "Finland"
            });
            // 苏丹 precedes 苏里南 because 丹 (U+4E39) is below 里 (U+91CC).
            lstCountryCode.Add(new CountryCode()
            {
                Name = "SD",
                LocalName = "جمهورية السودان",
                Code = "+249",
                ChineaseName = "苏丹",
                EnglishName = "Sudan"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "SR",
                LocalName = "Republiek Suriname",
                Code = "+597",
                ChineaseName = "苏里南",
                EnglishName = "Suriname"
            });
            // 英属印度洋领地 precedes 英属维尔京群岛 because, after 英属, 印 (U+5370) is below 维 (U+7EF4); the
            // United Kingdom itself appears only in the head group.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "IO",
                LocalName = "British Indian Ocean Territory",
                Code = "+246",
                ChineaseName = "英属印度洋领地",
                EnglishName = "British Indian Ocean Territory"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "VG",
                LocalName = "The British Virgin Islands",
                Code = "+1",
                ChineaseName = "英属维尔京群岛",
                EnglishName = "British Virgin Islands"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "NL",
                LocalName = "Nederlanden",
                Code = "+31",
                ChineaseName = "荷兰",
                EnglishName = "Netherlands"
            });
            // Shares "+599" with Curaçao, which comes earlier, so a first-match lookup on that
            // prefix returns Curaçao.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "",
                LocalName = "Caribisch Nederland",
                Code = "+599",
                ChineaseName = "荷属加勒比区",
                EnglishName = "Caribisch Nederland"
            });
            // LocalName (Nederlandse Antillen) and EnglishName (Sint Maarten) name different
            // things, so a search over both fields reaches this entry through either term. Code
            // "+1" is shared with the United States.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "SX",
                LocalName = "Nederlandse Antillen",
                Code = "+1",
                ChineaseName = "荷属圣马丁",
                EnglishName = "Sint Maarten"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "MZ",
                LocalName = "República de Moçambique",
                Code = "+258",
                ChineaseName = "莫桑比克",
                EnglishName = "Mozambique"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "LS",
                LocalName = "Kingdom of Lesotho",
                Code = "+266",
                ChineaseName = "莱索托",
                EnglishName = "Lesotho"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "PH",
                LocalName = "Republika ng Pilipinas",
                Code = "+63",
                ChineaseName = "菲律宾",
                EnglishName = "Philippines"
            });
            // 萨尔瓦多 precedes 萨摩亚 because 尔 (U+5C14) is below 摩 (U+6469).
            lstCountryCode.Add(new CountryCode()
            {
                Name = "SV",
                LocalName = "República de El Salvador",
                Code = "+503",
                ChineaseName = "萨尔瓦多",
                EnglishName = "El Salvador"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "WS",
                LocalName = "Samoa",
                Code = "+685",
                ChineaseName = "萨摩亚",
                EnglishName = "Samoa"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "PT",
                LocalName = "Portuguesa",
                Code = "+351",
                ChineaseName = "葡萄牙",
                EnglishName = "Portugal"
            });
            // Cyrillic LocalName; 蒙古 precedes 蒙特塞拉特 because 古 (U+53E4) is below 特 (U+7279).
            lstCountryCode.Add(new CountryCode()
            {
                Name = "MN",
                LocalName = "Монголулс",
                Code = "+976",
                ChineaseName = "蒙古",
                EnglishName = "Mongolia"
            });
            // Shares "+1" with the United States, added earlier.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "MS",
                LocalName = "Montserrat",
                Code = "+1",
                ChineaseName = "蒙特塞拉特",
                EnglishName = "Montserrat"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "ES",
                LocalName = "España",
                Code = "+34",
                ChineaseName = "西班牙",
                EnglishName = "Spain"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "NF",
                LocalName = "Norfolk Island",
                Code = "+672",
                ChineaseName = "诺福克岛",
                EnglishName = "Norfolk Island"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "BJ",
                LocalName = "República Popular do Benin",
                Code = "+229",
                ChineaseName = "贝宁",
                EnglishName = "Benin"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "ZM",
                LocalName = "The Republic of Zambia",
                Code = "+260",
                ChineaseName = "赞比亚",
                EnglishName = "Zambia"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "GQ",
                LocalName = "República de Guinea Ecuatorial",
                Code = "+240",
                ChineaseName = "赤道几内亚",
                EnglishName = "Equatorial Guinea"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "VN",
                LocalName = "Cộng hòa Xã hội Chủ nghĩa Việt Nam",
                Code = "+84",
                ChineaseName = "越南",
                EnglishName = "Vietnam"
            });
            // First of nine 阿 entries, ordered by second character 塞, 富, 尔, 尔, 拉, 曼, 根, 森, 鲁; the
            // two 阿尔 entries are ordered by their third character, 及 before 巴.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "AZ",
                LocalName = "Azərbaycan Respublikası",
                Code = "+994",
                ChineaseName = "阿塞拜疆",
                EnglishName = "Azerbaijan"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "AF",
                LocalName = "جمهوری اسلامی افغانستان",
                Code = "+93",
                ChineaseName = "阿富汗",
                EnglishName = "Afghanistan"
            });
            // The U+200E mark here sits between the Arabic name and its Latin transliteration,
            // separating two scripts inside one string rather than ending it.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "DZ",
                LocalName = "الجزائر\u200E al-Jazāʼir",
                Code = "+213",
                ChineaseName = "阿尔及利亚",
                EnglishName = "Algeria"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "AL",
                LocalName = "Republika e Shqipërisë",
                Code = "+355",
                ChineaseName = "阿尔巴尼亚",
                EnglishName = "Albania"
            });
            // LocalName ends in U+200E, like Syria.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "AE",
                LocalName = "امارات عربية متحدة\u200E",
                Code = "+971",
                ChineaseName = "阿拉伯联合酋长国",
                EnglishName = "United Arab Emirates"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "OM",
                LocalName = "سلطنة عُمان",
                Code = "+968",
                ChineaseName = "阿曼",
                EnglishName = "Oman"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "AR",
                LocalName = "República Argentina",
                Code = "+54",
                ChineaseName = "阿根廷",
                EnglishName = "Argentina"
            });
            // Name mixes a letter and a digit (Z2), so a check that Name is letters only would
            // reject it.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "Z2",
                LocalName = "Ascension Island",
                Code = "+247",
                ChineaseName = "阿森松岛",
                EnglishName = "Ascension"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "AW",
                LocalName = "Aruba",
                Code = "+297",
                ChineaseName = "阿鲁巴",
                EnglishName = "Aruba"
            });
            // Hangul LocalName; 韩 (U+97E9) follows the 阿 group (U+963F).
            lstCountryCode.Add(new CountryCode()
            {
                Name = "KR",
                LocalName = "대한민국",
                Code = "+82",
                ChineaseName = "韩国",
                EnglishName = "South Korea"
            });
            // First of eleven 马 entries, ordered by second character 其, 尔, 恩, 拉, 提, 来, 约, 绍, 耳, 达,
            // 里.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "MK",
                LocalName = "Република Северна Македонија",
                Code = "+389",
                ChineaseName = "马其顿",
                EnglishName = "Macedonia"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "MV",
                LocalName = "The Republic of Maldives",
                Code = "+960",
                ChineaseName = "马尔代夫",
                EnglishName = "Maldives"
            });
            // Fourth "+44" entry, after the United Kingdom, Guernsey and Jersey, so a first-match
            // lookup on that prefix returns the United Kingdom.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "",
                LocalName = "Isle of Man",
                Code = "+44",
                ChineaseName = "马恩岛",
                EnglishName = "Isle of Man"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "MW",
                LocalName = "Republic of Malawi",
                Code = "+265",
                ChineaseName = "马拉维",
                EnglishName = "Malawi"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "MQ",
                LocalName = "Martinique",
                Code = "+596",
                ChineaseName = "马提尼克",
                EnglishName = "Martinique"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "MY",
                LocalName = "Malaysia",
                Code = "+60",
                ChineaseName = "马来西亚",
                EnglishName = "Malaysia"
            });
            // Second "+262" entry, after Réunion.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "YT",
                LocalName = "Mayotte",
                Code = "+262",
                ChineaseName = "马约特",
                EnglishName = "Mayotte"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "MH",
                LocalName = "The Republic of Marshall Island",
                Code = "+692",
                ChineaseName = "马绍尔群岛",
                EnglishName = "Marshall Islands"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "MT",
                LocalName = "Repubblika ta' Malta",
                Code = "+356",
                ChineaseName = "马耳他",
                EnglishName = "Malta"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "MG",
                LocalName = "The Republic of Madagascar",
                Code = "+261",
                ChineaseName = "马达加斯加",
                EnglishName = "Madagascar"
            });
            lstCountryCode.Add(new CountryCode()
            {
                Name = "ML",
                LocalName = "Mali",
                Code = "+223",
                ChineaseName = "马里",
                EnglishName = "Mali"
            });
            // 黎 (U+9ECE) follows the 马 group and precedes 黑 (U+9ED1).
            lstCountryCode.Add(new CountryCode()
            {
                Name = "LB",
                LocalName = "الجمهورية اللبنانية",
                Code = "+961",
                ChineaseName = "黎巴嫩",
                EnglishName = "Lebanon"
            });
            // Last entry: 黑 (U+9ED1) is the highest first character of any ChineaseName, so a new
            // entry whose ChineaseName sorts higher goes after this one to keep the order.
            // LocalName holds a Cyrillic and a Latin form separated by a comma, so splitting on
            // commas yields two names.
            lstCountryCode.Add(new CountryCode()
            {
                Name = "ME",
                LocalName = "Црна Гора, Crna Gora",
                Code = "+382",
                ChineaseName = "黑山",
                EnglishName = "Montenegro"
            });
        }
    }
}
