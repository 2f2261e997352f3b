using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GarsaNex.PAW.Converters.Word
{
    public class LigaturesUtility
    {
        /// <summary>
        /// Records one rect's position as (story, chain index, relative offsets). Any failure,
        /// including COM errors, is swallowed, so that rect is skipped with no entry added.
        /// </summary>
        public static void FillRectData(int PageNo, Rectangle rect)
        {
            try
            {
                Range rectRange = null;
                rectRange = rect.Range.Duplicate;

                WdStoryType rectStory = rectRange.StoryType;
                Range curRange = WordConverter.WDoc.StoryRanges[rectStory];

                int chainIndex = 0;
                // Walks the NextStoryRange chain until it reaches the story root that contains the
                // rect; chainIndex counts the steps, so BuildStoryRootCache can later repeat the
                // same number of steps.
                while (curRange != null && !rectRange.InRange(curRange))
                {
                    curRange = curRange.NextStoryRange;
                    chainIndex++;
                }
                if (curRange == null) return;

                // Offsets are stored relative to the story root's Start, so they are re-based on
                // the root's Start as it stands when ligatures are applied. For example, a root at
                // 1000 with a rect at 1040..1055 stores 40..55.
                int offsetStart = rectRange.Start - curRange.Start;
                int offsetEnd = rectRange.End - curRange.Start;

                RectDataList.Add(new RectData
                {
                    Page = PageNo,
                    Story = rectStory,
                    StoryChainIndex = chainIndex,
                    OffsetStart = offsetStart,
                    OffsetEnd = offsetEnd
                });
            }
            catch (Exception) { }
        }

        // Story root ranges keyed by (story, chain index). Filled by
        // BuildStoryRootCache at the start of ApplyDisableLigaturesByRectData and
        // cleared at its end, which also releases the cached Range COM objects.
        private static readonly Dictionary<(WdStoryType story, int chainIndex), (Range root, int rootStart, int rootEnd)>
            _storyRootCache = new Dictionary<(WdStoryType, int), (Range, int, int)>();

        public static List<RectData> RectDataList = new List<RectData>();
        private static readonly RectDataComparer _rectDataComparer = new RectDataComparer();

        /// <summary>
        /// Sorts the recorded rects, merges overlapping or adjacent spans that belong
        /// to the same story root and sets Ligatures=None once per merged span.
        /// Story/StoryChainIndex are part of the merge key, so spans from different
        /// story roots are never merged.
        /// </summary>
        public static void ApplyDisableLigaturesByRectData()
        {
            if (RectDataList.Count == 0) return;
            // The sort is descending by page and then by offsets, so entries that overlap and
            // share a story root come next to each other for the single-pass merge. The comparer
            // does not compare Story, so roots that differ only by story type can interleave and
            // split a cluster.
            RectDataList.Sort(_rectDataComparer);

            BuildStoryRootCache();
            try
            {
                WdStoryType mergeStory = (WdStoryType)(-1);
                int mergeChainIdx = -1;
                int mergeOffsetStart = int.MinValue;
                int mergeOffsetEnd = int.MinValue;
                bool mergeActive = false;

                for (int i = 0; i < RectDataList.Count; i++)
                {
                    RectData rd = RectDataList[i];
                    if (rd == null || rd.Story == null) continue;

                    WdStoryType story = rd.Story;
                    int chainIdx = rd.StoryChainIndex;
                    int rectOffStart = rd.OffsetStart;
                    int rectOffEnd = rd.OffsetEnd;

                    var cacheKey = (story, chainIdx);
                    // Rects whose story root could not be resolved are dropped here.
                    if (!_storyRootCache.TryGetValue(cacheKey, out var cached))
                    {
                        continue;
                    }

                    // Clamp to the actual story boundaries.
                    int absStart = cached.rootStart + rectOffStart;
                    int absEnd = cached.rootStart + rectOffEnd;
                    if (absStart < cached.rootStart) absStart = cached.rootStart;
                    if (absEnd > cached.rootEnd) absEnd = cached.rootEnd;
                    // A span that is empty or inverted after clamping is skipped.
                    if (absEnd <= absStart) continue;

                    int relStart = absStart - cached.rootStart;
                    int relEnd = absEnd - cached.rootStart;

                    // Merge when contiguous-or-overlapping with the current merge
                    // cluster; otherwise flush the cluster and start a new one.
                    bool touches = mergeActive
                        && story == mergeStory
                        && chainIdx == mergeChainIdx
                        && relStart <= mergeOffsetEnd + 1
                        && relEnd >= mergeOffsetStart - 1;

                    if (touches)
                    {
                        if (relStart < mergeOffsetStart) mergeOffsetStart = relStart;
                        if (relEnd > mergeOffsetEnd) mergeOffsetEnd = relEnd;
                    }
                    else
                    {
                        if (mergeActive) FlushMergedRange(mergeStory, mergeChainIdx, mergeOffsetStart, mergeOffsetEnd);
                        mergeStory = story;
                        mergeChainIdx = chainIdx;
                        mergeOffsetStart = relStart;
                        mergeOffsetEnd = relEnd;
                        mergeActive = true;
                    }
                }

                if (mergeActive) FlushMergedRange(mergeStory, mergeChainIdx, mergeOffsetStart, mergeOffsetEnd);
            }
            finally
            {
                // Release cached Range COM objects, then clear the cache and the list.
                foreach (var v in _storyRootCache.Values)
                {
                    try { ComCleanup.ReleaseComObject(v.root); } catch { }
                }
                _storyRootCache.Clear();
                // The list is cleared even on failure, so every call consumes all the rects
                // recorded since the previous call.
                RectDataList.Clear();
            }
        }

        private static void FlushMergedRange(
            WdStoryType story,
            int chainIdx,
            int offsetStart,
            int offsetEnd)
        {
            var cacheKey = (story, chainIdx);
            if (!_storyRootCache.TryGetValue(cacheKey, out var cached)) return;

            int rootStart = cached.rootStart;
            int s = rootStart + offsetStart;
            int e = rootStart + offsetEnd;

            // Duplicate is used because SetRange on the cached root would shift the shared root
            // for later flushes.
            Range range = cached.root.Duplicate;
            range = SetRangeSafe(range, s, e);
            if (range == null) return;

            try
            {
                Font font = range.Font;
                try
                {
                    font.Ligatures = WdLigatures.wdLigaturesNone;
                }
                finally
                {
                    // The Font COM object is released even when setting Ligatures throws. Failures
                    // are then swallowed, so one bad span does not stop the rest.
                    ComCleanup.ReleaseComObject(font);
                }
            }
            catch
            {
            }
            finally
            {
                ComCleanup.ReleaseComObject(range);
            }
        }

        /// <summary>
        /// Walks the document's StoryRanges chain for every distinct story root
        /// referenced by the current RectDataList and indexes it by
        /// (story, chainIndex). Cached Range objects are shared across all rects
        /// that target the same story root -- Duplicate before SetRange so we
        /// don't mutate the cached root. All cached Range COM objects are released
        /// in the finally of ApplyDisableLigaturesByRectData.
        /// </summary>
        private static void BuildStoryRootCache()
        {
            _storyRootCache.Clear();

            foreach (var rd in RectDataList)
            {
                if (rd == null || rd.Story == null) continue;
                var key = (rd.Story, rd.StoryChainIndex);
                if (_storyRootCache.ContainsKey(key)) continue;

                Range storyRangeRoot = null;
                try
                {
                    storyRangeRoot = WordConverter.WDoc.StoryRanges[rd.Story];
                    if (storyRangeRoot == null) continue;
                    // This advances StoryChainIndex times, matching the count taken in
                    // FillRectData. A chain shorter than expected yields null and no cache entry.
                    for (int i = rd.StoryChainIndex; i-- > 0 && storyRangeRoot != null;)
                    {
                        storyRangeRoot = storyRangeRoot.NextStoryRange;
                    }
                    if (storyRangeRoot == null) continue;
                    _storyRootCache[key] = (storyRangeRoot, storyRangeRoot.Start, storyRangeRoot.End);
                }
                catch
                {
                    // Only a root that failed partway through is released here. Cached roots are
                    // released later in ApplyDisableLigaturesByRectData.
                    if (storyRangeRoot != null)
                    {
                        try { ComCleanup.ReleaseComObject(storyRangeRoot); } catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the range to (s, e). If SetRange throws, the end is shrunk by one
        /// position and retried, for at most three attempts. Returns null when no
        /// attempt succeeds.
        /// </summary>
        private static Range SetRangeSafe(Range storyRootDuplicate, int s, int e)
        {
            for (int attempt = 0; attempt < 3; attempt++)
            {
                try
                {
                    storyRootDuplicate.SetRange(s, e);
                    return storyRootDuplicate;
                }
                catch
                {
                    // Each retry shortens the end by one but never below s+1. Once no shorter end
                    // is possible, the loop stops.
                    int shrunk = Math.Max(s + 1, e - 1);
                    if (shrunk == e) break;
                    e = shrunk;
                }
            }
            return null;
        }

        private sealed class RectDataComparer : IComparer<RectData>
        {
            /// <summary>
            /// Null entries are not handled here, so a null in RectDataList would throw during Sort
            /// before the loop's null check is reached.
            /// </summary>
            public int Compare(RectData x, RectData y)
            {
                // Descending by page
                int res = y.Page.CompareTo(x.Page);
                if (res != 0) return res;

                // Descending by relative start offset
                res = y.OffsetStart.CompareTo(x.OffsetStart);
                if (res != 0) return res;

                // Descending by relative end offset
                res = y.OffsetEnd.CompareTo(x.OffsetEnd);
                if (res != 0) return res;

                // Final comparison by StoryChainIndex to keep sorting deterministic
                return y.StoryChainIndex.CompareTo(x.StoryChainIndex);
            }
        }
    }
}
