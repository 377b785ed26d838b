/*
 * Validates a comma-separated page range such as 1-5,6,7-9 and expands it into distinct page
 * numbers. Each check is computed on first read and cached in a nullable field. The checks build
 * on each other: the bounds check runs only after the format check passes, and expansion runs only
 * when both pass. Expansion also decides the page-count result, so reading IsWithinMaxPageCount or
 * PageList triggers the whole chain. Invalid format, out-of-bounds numbers or a parse exception
 * leave PageList null and IsWithinMaxPageCount false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Jalrovik.Driver.Core.Helpers
{
    /// <summary>
    /// This class validate PageRange string format and extract page number out of page range.
    /// </summary>
    /// <example>
    /// valid page range format sample : 
    /// 1-5,6,7-9
    /// </example>
    public class PageRangeParser
    {
        /// <summary>
        /// The raw input is never trimmed or normalized, so the regex sees it exactly as given.
        /// </summary>
        private string _PageRange;
        /// <summary>
        /// Inclusive bounds applied to every number in the range, compared as ulong; a number too
        /// large for ulong fails TryParse and counts as out of bounds.
        /// </summary>
        private ulong _MinPageNumber;
        private ulong _MaxPageNumber;
        /// <summary>
        /// Cap on distinct pages; pages already in the set do not count toward it again.
        /// </summary>
        private int _MaxPageCount;

        /// <summary>
        /// Null means not yet computed. A check that could not run, such as bounds after an invalid
        /// format, stays null, so it is re-evaluated and returns false on every read.
        /// </summary>
        private bool? _IsFormatValid;
        private bool? _IsWithinMinMaxPageNumber;
        private bool? _IsWithinMaxPageCount;
        /// <summary>
        /// Distinct pages from the last expansion; stays null when expansion did not run or threw.
        /// </summary>
        private HashSet<int> _PageHashSet;

        public PageRangeParser(string pageRange, ulong minPageNumber = 1, ulong maxPageNumber = UInt64.MaxValue, int maxPageCount = Int32.MaxValue)
        {
            _PageRange = pageRange;
            _MinPageNumber = minPageNumber;
            _MaxPageNumber = maxPageNumber;
            _MaxPageCount = maxPageCount;
        }

        /// <summary>
        /// true if page range is in format.  
        /// </summary>
        public bool IsFormatValid
        {
            get
            {
                if (!_IsFormatValid.HasValue)
                {
                    // Digits with an optional -digits suffix, repeated after commas. Spaces, signs
                    // and empty items are rejected, so an empty string is invalid, and both ends
                    // of a range must be present.
                    Regex regex = new Regex(@"^\d+(-\d+)?(,\d+(-\d+)?)*$");
                    if (regex.IsMatch(_PageRange))
                    {
                        _IsFormatValid = true;
                    }
                    else
                    {
                        _IsFormatValid = false;
                    }
                }
                return (_IsFormatValid.HasValue && _IsFormatValid.Value);
            }
        }

        /// <summary>
        /// true if all page number from page range is between min and max page number  
        /// </summary>
        public bool IsWithinMinMaxPageNumber
        {
            get
            {
                if (!_IsWithinMinMaxPageNumber.HasValue)
                {
                    // Skipped when the format is invalid, which leaves the cache null so the
                    // property returns false.
                    if (IsFormatValid)
                    {
                        _IsWithinMinMaxPageNumber = true;
                        // Splitting on both separators checks range endpoints and single pages
                        // alike: for example, 1-5,6 yields 1, 5 and 6.
                        var rangeList = _PageRange.Split(new[] { ',', '-' });
                        foreach (var pageNum in rangeList)
                        {
                            ulong tempPageNum;
                            if (!ulong.TryParse(pageNum.Trim(), out tempPageNum) || tempPageNum < _MinPageNumber || tempPageNum > _MaxPageNumber)
                            {
                                // The loop keeps going after a failure, but the result can only
                                // stay false.
                                _IsWithinMinMaxPageNumber = false;
                            }
                        }
                    }
                }
                return (_IsWithinMinMaxPageNumber.HasValue && _IsWithinMinMaxPageNumber.Value);
            }
        }

        /// <summary>
        /// true if all page number from page range is between min and max page number. Unique page number only.  
        /// </summary>
        public bool IsWithinMaxPageCount
        {
            get
            {
                if (!_IsWithinMaxPageCount.HasValue)
                {
                    // Only expansion assigns this flag, so the first read runs ParsePageRange.
                    ParsePageRange();
                }
                return (_IsWithinMaxPageCount.HasValue && _IsWithinMaxPageCount.Value);
            }
        }

        /// <summary>
        /// Get list which contain all uniqueue page number from page range.
        /// </summary>
        public List<int> PageList
        {
            get
            {
                if (_PageHashSet == null)
                {
                    ParsePageRange();
                }
                // A failed expansion still leaves the set null, so the null case is checked again
                // here.
                if (_PageHashSet == null)
                {
                    return null;
                }
                // A new list is built on each read, so callers cannot change the cached set.
                return _PageHashSet.ToList();
            }
        }

        /// <summary>
        /// Parse original page range to uniqueue page number
        /// </summary>
        private void ParsePageRange()
        {
            try
            {
                HashSet<int> pageHashSet = new HashSet<int>();
                // Both checks must pass; otherwise nothing is assigned and PageList stays null.
                if (IsFormatValid && IsWithinMinMaxPageNumber)
                {
                    string[] rangeList = _PageRange.Split(new[] { ',' });
                    foreach (var item in rangeList)
                    {
                        var subRange = item.Split(new[] { '-' });
                        if (subRange.Length == 1)
                        {
                            // int.Parse throws for numbers above int.MaxValue even if they passed
                            // the ulong bounds; the empty catch then leaves the set unassigned.
                            var arg = int.Parse(subRange[0].Trim());
                            // Expansion stops once the set already holds _MaxPageCount pages and a
                            // new page arrives, while repeating an existing page is allowed. With
                            // a cap of 4, 1-5,3 adds pages 1 through 4, then rejects 5 and sets
                            // the flag false.
                            if (pageHashSet.Count >= _MaxPageCount && !pageHashSet.Contains(arg))
                            {
                                _IsWithinMaxPageCount = false;
                                break;
                            }
                            pageHashSet.Add(arg);
                        }
                        else if (subRange.Length == 2)
                        {
                            int firstPageNum = int.Parse(subRange[0].Trim());
                            int lastPageNum = int.Parse(subRange[1].Trim());
                            // Reversed ranges are accepted: 9-7 is walked as 7, 8, 9.
                            int firstNum = firstPageNum < lastPageNum ? firstPageNum : lastPageNum; 
                            while (firstNum <= (firstPageNum < lastPageNum ? lastPageNum : firstPageNum))
                            {
                                if (pageHashSet.Count >= _MaxPageCount && !pageHashSet.Contains(firstNum))
                                {
                                    _IsWithinMaxPageCount = false;
                                    break;
                                }
                                pageHashSet.Add(firstNum);
                                ++firstNum;
                            }
                            // The inner break only leaves the while loop, so this check carries
                            // the stop out to the outer loop.
                            if (_IsWithinMaxPageCount.HasValue && !_IsWithinMaxPageCount.Value)
                            {
                                break;
                            }
                        }
                    }
                    // The flag is set true only when no cap breach occurred.
                    if (!_IsWithinMaxPageCount.HasValue)
                    {
                        _IsWithinMaxPageCount = true;
                    }
                    // The set is assigned even after a cap breach, so PageList then holds the
                    // pages collected up to the cap.
                    _PageHashSet = pageHashSet;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
