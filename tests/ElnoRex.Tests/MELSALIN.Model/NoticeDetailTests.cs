using System;
using System.Collections.Generic;
using MELSALIN.Model;
using Microsoft.FSharp.Core;
using Xunit;

namespace ElnoRex.Tests.MELSALINModel {
    // The notice detail pages through the loaded notices from the one tapped, and a page reports
    // its notice as read when it is shown.
    public class NoticeDetailTests {
        static KVOwner Notice(string id, string title) {
            var kv = new KVOwner();
            kv.SetKV(new[] { Tuple.Create("ID", id), Tuple.Create("Title", title) });
            return kv;
        }

        [Fact]
        public void TheDetailOpensAtTheTappedNoticeAndReportsItReadWhenShown() {
            var read = new List<string>();
            var list = new List<KVOwner> { Notice("N1", "first"), Notice("N2", "second"), Notice("N3", "third") };
            var detail = new InformationDetailContainerVM("N2", list, false, FSharpFunc<Tuple<string, Unit>, Unit>.FromConverter(t => { read.Add(t.Item1); return null; }));

            var page = (InformationDetailVM)detail.ContainerVMSub.Value.CurrentVM();
            Assert.Equal("second", page.Title);
            Assert.Empty(read);

            page.OnActivate();
            Assert.Equal(new[] { "N2" }, read);
        }
    }
}
