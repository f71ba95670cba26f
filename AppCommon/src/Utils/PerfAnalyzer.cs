/*
 * Records timestamped messages into named lists and renders the time gaps between them as text
 * lines. A dictionary holds each list by name with a creation index that sets the output order,
 * and a stack decides which list receives Log(string). BeginSub pushes a new named list, and its
 * returned disposable pops it, so sub-sections must be disposed innermost first. SubPerf and
 * NewPerfThread create further analyzers over the same dictionary, so all their lists appear in
 * one ToLogS output.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MELSALIN.Common;

namespace AppCommon.Utils
{
    public class PerfAnalyzer
    {
        /// <summary>
        /// Maps a name to (creation index, list); adding an existing name replaces its entry, so
        /// the older list drops out of the output.
        /// </summary>
        private ConcurrentDictionary<string, Tuple<int, List<PerfInfo>>> _keyToPInfoListDic;
        private List<List<PerfInfo>> _pInfoListStack;

        /// <summary>
        /// The top of the stack; it requires a non-empty stack.
        /// </summary>
        private List<PerfInfo> CurList => _pInfoListStack[_pInfoListStack.Count - 1];

        /// <summary>
        /// Starts a fresh dictionary whose root list "_roor" is the only element on the stack.
        /// </summary>
        public PerfAnalyzer() : this("_roor", new ConcurrentDictionary<string, Tuple<int, List<PerfInfo>>>()) { }

        /// <summary>
        /// Static, so it is set once when the class is first used; ToLogS reports times as
        /// milliseconds after it.
        /// </summary>
        private static DateTimeOffset _startDt = DateTimeOffset.Now;
        /// <summary>
        /// Counted per instance, so analyzers from NewPerfThread start again at 0 and lists from
        /// different instances can share an index.
        /// </summary>
        private int _index = 0;

        private PerfAnalyzer(string rootS, ConcurrentDictionary<string, Tuple<int, List<PerfInfo>>> dic) {
            _keyToPInfoListDic = dic;
            _pInfoListStack = new List<List<PerfInfo>>();

            AddPInfoList(rootS);
        }

        public PerfAnalyzer(ConcurrentDictionary<string, Tuple<int, List<PerfInfo>>> dic, List<List<PerfInfo>> stack) {
            _keyToPInfoListDic = dic;
            _pInfoListStack = stack;
        }

        /// <summary>
        /// Returns an analyzer whose stack holds only the list named s. If s is missing, the
        /// exception is logged and a list named s is created, which also pushes it onto this
        /// analyzer's stack, and the lookup is retried.
        /// </summary>
        public PerfAnalyzer SubPerf(string s) {
            try {
                var t = _keyToPInfoListDic[s];
                var s2 = new List<List<PerfInfo>>() { t.Item2 };

                return new PerfAnalyzer(_keyToPInfoListDic, s2);
            } catch (Exception ex) {
                MELSALIN.Common.Log.error("key [" + s + "] not found.ex=" + ex.ToString());
                AddPInfoList(s);
                return SubPerf(s);
            }
        }

        /// <summary>
        /// Starts a new analyzer with its own stack, rooted at a new list named s, over the shared
        /// dictionary.
        /// </summary>
        public PerfAnalyzer NewPerfThread(string s) {
            return new PerfAnalyzer(s, _keyToPInfoListDic);
        }

        private void AddPInfoList(string s) {
            var subList = new List<PerfInfo>();
            _keyToPInfoListDic[s] = Tuple.Create(_index, subList);
            _pInfoListStack.Add(subList);

            _index++;
        }

        private PerfInfo Find(string s) {
            return _keyToPInfoListDic.SelectMany(kv => kv.Value.Item2).FirstOrDefault(info =>
                info.Message.Contains(s));
        }

        private string IsNull(object o) {
            return o != null ? "###" : "null";
        }

        public void Log(string s) {
            AddToList(CurList, s);
        }

        /// <summary>
        /// Writes into the named list without using the stack; an unknown name throws
        /// KeyNotFoundException.
        /// </summary>
        public void Log(string sub, string s) {
            AddToList(_keyToPInfoListDic[sub].Item2, s);
        }

        private void AddToList(List<PerfInfo> list, string s) {
            list.Add(new PerfInfo() { Message = s, DateTime = DateTimeOffset.Now });
        }

        /// <summary>
        /// "beginSub" and "endSub" go to the enclosing list, while "begin" and "end" go to the new
        /// list.
        /// </summary>
        public IDisposable BeginSub(string s) {
            Log("beginSub:" + s);
            AddPInfoList(s);
            Log("begin:" + s);

            return new GeneralDisposable() {
                F = () => {
                    Log("end:" + s);
                    _pInfoListStack.RemoveAt(_pInfoListStack.Count - 1);
                    Log("endSub:" + s);
                }
            };
        }

        public string DiffS(string name, Tuple<string, PerfInfo, string[]> fromL,
        Tuple<string, PerfInfo, string[]> toL) {
            var diffS = DiffTimeS(fromL.Item2, toL.Item2);
            return string.Format(name + "[" + diffS + "]");
        }

        private string DiffTimeS(PerfInfo fromL , PerfInfo toL) {
            // Milliseconds from fromL to toL, negative if toL is earlier; with a null argument it
            // returns a marker text showing which side is null.
            if(fromL != null && toL != null) return (toL.DateTime - fromL.DateTime).TotalMilliseconds.ToString();
            else return string.Format("※※※※args are null.fromL={0},toL={1}", IsNull(fromL), IsNull(toL));
        }

        /// <summary>
        /// Per list: a header with total time and offsets from start, then one line per adjacent
        /// pair. A list with no entries is skipped.
        /// </summary>
        public string[] ToLogS(bool asNest) {
            Func<PerfInfo, PerfInfo, string> chf = (l1, l2) => {
                    return string.Format("{0}-{1}[{2}]", l1.Message, l2.Message, DiffTimeS(l1,l2));
                
            };

            // For entries a, b and c at 10, 25 and 40 ms after _startDt, a list yields "##### key
            // [30]=(10 - 40)", "a-b[15]", "b-c[15]" and an empty line.
            return _keyToPInfoListDic.OrderBy(kv => kv.Value.Item1).SelectMany(kv => {
                var iList = kv.Value.Item2;
                var l = new List<string>();
                if (iList.Count == 0) return l;

                var l0 = iList[0];
                var l1 = iList[iList.Count - 1];
                l.Add("##### " + kv.Key +" [" + DiffTimeS(l0, l1) + "]="
                                +"("+(l0.DateTime - _startDt).TotalMilliseconds.ToString()
                                +" - "+(l1.DateTime - _startDt).TotalMilliseconds.ToString()+")");
                // Zipping the list with itself shifted by one pairs each entry with the next,
                // giving Count - 1 lines, so a single entry yields only the header.
                var l2 = iList.Zip(iList.Skip(1), chf);

                foreach (var s in l2) {
                    l.Add(s);
                }

                l.Add("");
                return l;
            }).ToArray();
        }

        /// <summary>
        /// Needs at least one element, since ls[0] is read. The output is "-", then the
        /// first-to-last span as "(a---&gt;z[ms])", then an "a-b[ms]" line for each adjacent pair,
        /// followed by the first tuple's Item3 strings, each on its own line with a "--- " prefix.
        /// </summary>
        public string[] ToDiffSs(Tuple<string, PerfInfo, string[]>[] ls) {
            Func<Tuple<string, PerfInfo, string[]>, Tuple<string, PerfInfo, string[]>, string> chf = (l1, l2) => {
                var subs = 
                    l1.Item3 != null && l1.Item3.Length != 0 ? 
                    "\r\n" + string.Join("\r\n", l1.Item3.Select(s => "--- " + s)) : "";

                return string.Format("{0}-{1}[{2}]", l1.Item1, l2.Item1, DiffTimeS(l1.Item2, l2.Item2)) + subs;
            };
            Func<Tuple<string, PerfInfo, string[]>, Tuple<string, PerfInfo, string[]>, string> subChf = (l1, l2) => {
                return string.Format("({0}--->{1}[{2}])", l1.Item1, l2.Item1, DiffTimeS(l1.Item2, l2.Item2));
            };

            var l2 = ls.Zip(ls.Skip(1), chf);

            return new string[]{"-",subChf(ls[0],ls[ls.Length-1]) }.Concat(l2).ToArray();
        }

        
    }
}
