/*
 * Turns a fixed set of allowed characters into a sorted list of contiguous UTF-16 code ranges and
 * checks characters or strings against it. The constructor picks one of three constant sets by
 * CharacterSetType. GetValidCharRanges then removes repeats, sorts and merges the set's code units
 * into CharRange entries, and the ranges are expanded back into ValidCharacterString. All checks
 * walk the same ascending list, so IsValidCharacter relies on GetValidCharRanges keeping the
 * ranges ordered and non-overlapping.
 */
using System;
using System.Text;
using Jalrovik.Driver.Core.Features.Model;
using System.Linq;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.Features
{
    public class ValidCharacterRange
    {
        public enum CharacterSetType
        {
            Numeric,
            AlphaNumeric,
            EnglishAlphaNumeric
        }

        // 設定可能文字を追加した場合、使用されているメタプロパティの「MAXLENGTH」を修正すること
        //「MAXLENGTH」を修正する場合はService Libの「ConstraintManagers.cs」も修正すること
        public const string UserLoginCharacters = "1234567890abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ-=[];'@,./!#$%^&*()_+|{}:\"<>?·ƒˆ˜¡¢£¤¥¦§¨©ª«¬®¯°±²³´¶¸¹º»¼½¾¿ÚÛ×Øµßúû÷øŠŒŸÀÁÂÃÄÅÆÈyzšœÿàáâãäåæèÉÊËÌÍÎÏÑÒÓÔÕÙéêëìíîïñòóôõùÇĞİçğıÖŞÜlöşüЩЪЫЬЭЮЯЂЃЉЊЌЋщъыьэюяђѓљњќћЏЎЈҐЁЄЇІЅџўјґёєїіѕАБВГДЕЖЗИЙКЛабвгдежзийклМНОПРСТУФХЦЧШмнопрстуфхцчшŘŚŤŢŮŰÝŽŹřśťţůűýžźŻżĄĂĆČĎĐĘąăćčďđęĚŁĽĹŃŇŐŔěłľĺńňőŕˇ˘˛˝˙ÐðÞþ`~~::~｢｣ קראטוןםפשדגכעיחלךףזסבהנמצתץ΅ΉΊΌΎΏΪΫΰςήίόύώϊϋΑΒΓΔΕΖΗΘΙΚΛΜΝαβγδεζηθικλμνΞΟΠΡΣΤΥΦΧΨΩΆΈξοπρστυφχψωάέہذےپٹچژڈگکڑ›ں،ھضصثقفغعهخحجدشسيبلاتنمكطئءؤرىةوزظإ؛أـآ؟ÃÄĀÅāĂăĄą ÇĆćĈĉĊċČč ĎďĐđ ÈÉÊËĒēĔĕĖėĘęĚě ĜĝĞğĠġĢģ  ĤĥĦħ ĨĩĪīĬĭĮįİ ıĲĳĴĵ Ķķĸ ĹĺĻļĽľĿŀŁłŃńŅņŇňŉŊŋÑñ ŌōŎŏŐő ŒœŔŕŖŗŘř ŚśŜŝŞşŠš  ŢţŤťŦŧ ŨũŪūŬŭŮůŰűŲų Ŵŵ ŶŷŸ ŹźŻżŽžſƀƁƂƃƄƅƆƇƈƉƊƋƌƍƎƏƐƑƒ ƓƔƕƖƗƘƙƚƛƜƝƞ ƟƠơƢƣƤƥ  ƦƧƨƩƪƫ ƬƭƮ ƯưƱƲ Ƴƴ Ƶƶ ƷƸƹƺƻƼƽƾ ƿǀǁǂǃ ǄǅǆǇǈ   ǉǊǋǌ ǍǎǏǐǑǒǓǔǕǖǗǘǙǚǛǜ ǝǞǟǠǡǢǣ ǤǥǦǧǨǩ ǪǫǬǭǮǯǰ Ǳǲǳ ǴǵǶǷǸǹ ÆǺǻǼǽǾǿ ȀȁȂȃȄȅȆȇ ȈȉȊȋ ȌȍȎȏ  ȐȑȒȓ ȔȕȖȗ ȘșȚț ȜȝȞȟȠ ȡȢȣ ȤȥȦȧȨȩ ȪȫȬȭȮȯȰȱ Ȳȳ ȴȵȶȷȸȹ ȺȻȼȽȾ ȿɀɁɂɃɄɅ  ɆɇɈɉɊɋɌ ɍɎɏɐɑɒɓɔ ɕɖɗɘəɚ ɛɜɝɞɟɠɡɢ ɣɤɥɦɧ ɨɩɪɫɬɭɮ ɯɰɱɲɳ ɴɵɶɷɸ ɹɺɻɼɽɾɿ ʀʁʂʃʄʅ ʆʇʈʉʊʋʌʍ ʎʏʐʑʒʓ±²³´µ¶¸ʔʕʖʗʘ ʙʚʛʜʝʞ ʟʠʡʢʣ ʤʥʦʧʨʩ ʪʫʬʭʮʯʰʱ";
        public const string UserLoginCharacters0 = "0123456789";
        /// <summary>
        /// Merges into three ranges: 48–57 for the digits, 65–90 for upper case and 97–122 for
        /// lower case.
        /// </summary>
        public const string EnglishCharacters = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

        private string _validCharacterString;
        private List<CharRange> _validCharacterRanges;

        /// <summary>
        /// Ranges must be built before GetValidCharacterString runs, because it reads
        /// _validCharacterRanges; swapping the two lines in any case would fail on a null list.
        /// </summary>
        private ValidCharacterRange(CharacterSetType characterSetType)
        {
            CharacterSet = characterSetType;
            switch (characterSetType)
            {
                case CharacterSetType.AlphaNumeric:
                    _validCharacterRanges = GetValidCharRanges(UserLoginCharacters);
                    _validCharacterString = GetValidCharacterString();
                    break;
                case CharacterSetType.EnglishAlphaNumeric:
                    _validCharacterRanges = GetValidCharRanges(EnglishCharacters);
                    _validCharacterString = GetValidCharacterString();
                    break;
                case CharacterSetType.Numeric:
                // Any value not listed falls back to the digit set.
                default:
                    _validCharacterRanges = GetValidCharRanges(UserLoginCharacters0);
                    _validCharacterString = GetValidCharacterString();
                    break;
            }
        }

        /// <summary>
        /// Each access builds a new instance and rebuilds its ranges from the constant string, so
        /// callers that check often should keep the instance.
        /// </summary>
        public static ValidCharacterRange AlphaNumericInstance
        {
            get
            {
                return new ValidCharacterRange(CharacterSetType.AlphaNumeric);
            }
        }

        public static ValidCharacterRange NumericInstance
        {
            get
            {
                return new ValidCharacterRange(CharacterSetType.Numeric);
            }
        }

        public static ValidCharacterRange EnglishAlphaNumericInstance
        {
            get
            {
                return new ValidCharacterRange(CharacterSetType.EnglishAlphaNumeric);
            }
        }

        public CharacterSetType CharacterSet { get; private set; }
        /// <summary>
        /// Hands out the internal list itself, so a caller that changes it also changes what
        /// IsValidCharacter accepts.
        /// </summary>
        public List<CharRange> ValidCharacterRanges
        {
            get { return _validCharacterRanges; }
        }

        /// <summary>
        /// Expands every range back into its characters, giving the allowed set sorted by code and
        /// without repeats. For EnglishCharacters that is digits, then upper case, then lower case.
        /// </summary>
        public string GetValidCharacterString()
        {
            var sb = new StringBuilder();
            foreach (var range in _validCharacterRanges)
            {
                for (int j = range.MinValue;j <= range.MaxValue;j++)
                {
                    sb.Append(char.ConvertFromUtf32(j));
                }
            }

            return sb.ToString();
        }

        public string ValidCharacterString
        {
           get
           {
               return _validCharacterString;
           }
        }

        /// <summary>
        /// Keeps invalid characters in input order, repeats included, so "a!!" checked against the
        /// digit set yields a, !, !.
        /// </summary>
        public List<char> GetInvalidCharactersAsList(string input)
        {
            var invalidChars = new List<char>();

            var inputArray = input.ToCharArray();
            for (int i = 0; i < inputArray.Length; i++)
            {
                var c = inputArray[i];
                var id = Convert.ToUInt16(c);
                if (!IsValidCharacter(id))
                {
                    invalidChars.Add(c);
                }
            }

            return invalidChars;
        }

        public string GetInvalidCharactersAsString(string input)
        {
            var invalidChars = GetInvalidCharactersAsList(input);
            return new string(invalidChars.ToArray());
        }

        /// <summary>
        /// Walks the ascending ranges. A code below the current range's minimum is also above the
        /// previous range's maximum, so it lies in a gap and the search stops. With the English
        /// ranges, 60 passes 48–57, stops at 65 and returns false; 70 passes 48–57 and matches
        /// 65–90.
        /// </summary>
        public bool IsValidCharacter(int characterId)
        {
            // リストを前から調べていく
            foreach (var range in  _validCharacterRanges)
            {
                if (characterId < range.MinValue)
                {
                    //  指定された文字コードが、範囲リスト内の最低の値より小さい時
                    //  リストをたどっても、無駄と思ったので、中途終了
                    break;
                } 
                else if (characterId <= range.MaxValue)
                {
                    // 指定された文字コードが、範囲リストの値の最大値より小さい、  OR   同じに
                    // User Login として、使用可能な文字のコードです。
                    return true;
                }
            }
            return false;
        }

        public bool IsValidCharacter(char character)
        {
            var id = Convert.ToUInt16(character);
            return IsValidCharacter(id);
        }

        /// <summary>
        /// Encodes to UTF-16 and reads back two bytes at a time, so each code unit is checked on
        /// its own. A surrogate pair passes only if both halves are in range, and an empty string
        /// returns true.
        /// </summary>
        public bool IsValidString(string userLogin)
        {
            var ue = new UnicodeEncoding();
            var utf16UserLogin = ue.GetBytes(userLogin);

            for (int i = 0; i < utf16UserLogin.Length; i += 2)
            {
                var id = BitConverter.ToUInt16(utf16UserLogin, i);
                if (!IsValidCharacter(id))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds closed ranges from the sorted distinct code units. For example, "cab-" gives 45,
        /// 97, 98, 99, which become 45–45 and 97–99. An empty input yields an empty list.
        /// </summary>
        public static List<CharRange> GetValidCharRanges(string input)
        {
            var list = new List<CharRange>();

            var cd = GetSortedDictionary(input);
            CharRange charRange = null;
            int lastValue = 0;
            foreach(var value in cd)
            {
                if (charRange == null)
                {
                    lastValue = value;
                    charRange = new CharRange{MinValue = value};
                    continue;
                }

                // A gap of at least one unused code closes the open range at the last seen value
                // and starts a new one.
                if (value > lastValue + 1)
                {
                    // 前後が1つ以上離れていることが判明したので、
                    // 区間が終了したと判断してリストに区間(Charrange)を追加する
                    charRange.MaxValue = lastValue;
                    list.Add(charRange);
                    charRange = new CharRange{MinValue = value};
                }

                lastValue = value;
            }

            // Still null only when the input had no code units.
            if (charRange != null)
            {
                // 上記のループで終了しなかった区間をリストに入れる
                charRange.MaxValue = lastValue;
                list.Add(charRange);
            }

            return list;
        }

        /// <summary>
        /// Returns each distinct UTF-16 code unit of input once, sorted ascending. List.Contains
        /// makes the removal of repeats quadratic in the input length.
        /// </summary>
        private static List<int> GetSortedDictionary(string input)
        {
            var list = new List<int>();

            var ue = new UnicodeEncoding();
            var utf16UserLogin = ue.GetBytes(input);
            for (int i = 0; i < utf16UserLogin.Length; i += 2)
            {
                var id = BitConverter.ToUInt16(utf16UserLogin, i);
                if (!list.Contains(id))
                {
                    list.Add(id);
                }
            }

            return list.OrderBy(i => i).ToList();
        }
    }
}
