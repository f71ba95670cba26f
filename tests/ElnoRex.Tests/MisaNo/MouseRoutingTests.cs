/*
 * Tests how HandlerRoot routes mouse events to registered handler sources. The MouseUIInteraction
 * callbacks record capture, release, cursor changes and render requests. Source matches any event
 * with X below 10 and always hands out the same Recorder, so a test can see exactly which events
 * reached it. The tests cover a press capturing its handler until release, a hover that only sets
 * the cursor, and all-time handlers that see events until removed.
 */
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using Xunit;

namespace ElnoRex.Tests.MisaNo {
    public class MouseRoutingTests {
        /// <summary>
        /// Logs each event type and always reports handled with the hand cursor. On Up it requests
        /// a render with true and then false, so the test can see how the context merges the two.
        /// </summary>
        class Recorder : IMouseHandler {
            public readonly List<MouseEventType> Seen = new List<MouseEventType>();
            public MouseHandleResult OnMouseEvent(MouseEvent e, MouseHandleContext c) {
                Seen.Add(e.EventType);
                if (e.EventType == MouseEventType.Up) { c.SetNeedRender(true); c.SetNeedRender(false); }
                return MouseHandleResult.NewMHRHandled(Cursor.CurHand);
            }
        }
        // Matches only a left press left of x = 10.
        class Source : IMouseHandlerSource {
            public readonly Recorder Handler_ = new Recorder();
            /// <summary>
            /// Only X is looked at, so any event type or button at X below 10 matches.
            /// </summary>
            public MouseHandleResult Match(MouseEvent e, MouseHandleContext c) =>
                e.X < 10 ? MouseHandleResult.NewMHRHandled(Cursor.CurHand) : MouseHandleResult.MHRNotHandled;
            public void ClearMatchState(MouseHandleContext c) { }
            /// <summary>
            /// Returns the same Recorder every time, so its Seen list spans the whole test.
            /// </summary>
            public IMouseHandler Handler(MouseEvent e) => Handler_;
        }
        /// <summary>
        /// A left-button event at y 5 with no modifier flags.
        /// </summary>
        static MouseEvent Ev(double x, MouseEventType t) => new MouseEvent(x, 5, 0, t, MouseButtons.Left, false, false, false);

        [Fact]
        public void APressCapturesItsHandlerUntilReleaseAndOnlyRequestedRendersHappen() {
            int captures = 0, releases = 0;
            var renders = new List<bool>();
            var cursors = new List<Cursor>();
            // The callbacks are, in order: capture, release, cursor and render.
            var ui = new MouseUIInteraction(
                FSharpFunc<Unit, Unit>.FromConverter(_ => { captures++; return null; }),
                FSharpFunc<Unit, Unit>.FromConverter(_ => { releases++; return null; }),
                FSharpFunc<Cursor, Unit>.FromConverter(c => { cursors.Add(c); return null; }),
                FSharpFunc<bool, Unit>.FromConverter(f => { renders.Add(f); return null; }));
            var src = new Source();
            var root = new HandlerRoot(ui);
            root.RegistHandlerSrcs(FSharpList<IMouseHandlerSource>.Cons(src, FSharpList<IMouseHandlerSource>.Empty));

            // The Down at x 5 is matched, which captures the source's handler.
            Assert.True(root.OnMouseEvent(Ev(5, MouseEventType.Down)).IsMHRHandled);
            // Captured: a move far outside the source still reaches the handler.
            root.OnMouseEvent(Ev(50, MouseEventType.Move));
            root.OnMouseEvent(Ev(50, MouseEventType.Up));
            Assert.Equal(new[] { MouseEventType.Down, MouseEventType.Move, MouseEventType.Up }, src.Handler_.Seen);
            // One capture on Down and one release on Up.
            Assert.Equal(1, captures);
            Assert.Equal(1, releases);
            // A forced render request is not downgraded by a later plain one.
            Assert.Equal(new[] { true }, renders);

            // Released: the same move is now unmatched and resets the cursor.
            Assert.True(root.OnMouseEvent(Ev(50, MouseEventType.Move)).IsMHRNotHandled);
            // The count stays at 3 because the move after release never reaches the handler.
            Assert.Equal(3, src.Handler_.Seen.Count);
            Assert.True(cursors[cursors.Count - 1].IsCurDefault);
        }

        [Fact]
        public void AHoverMoveOverASourceSetsItsCursorWithoutBuildingAHandler() {
            var cursors = new List<Cursor>();
            // A hover needs only the cursor callback, so the others are left null.
            var ui = new MouseUIInteraction(null, null,
                FSharpFunc<Cursor, Unit>.FromConverter(c => { cursors.Add(c); return null; }), null);
            var src = new Source();
            var root = new HandlerRoot(ui);
            root.RegistHandlerSrcs(FSharpList<IMouseHandlerSource>.Cons(src, FSharpList<IMouseHandlerSource>.Empty));

            // A move with no button held, over the source at x 5.
            Assert.True(root.OnMouseEvent(new MouseEvent(5, 5, 0, MouseEventType.Move, MouseButtons.None, false, false, false)).IsMHRHandled);
            Assert.True(Assert.Single(cursors).IsCurHand);
            // The Recorder saw nothing; only the match result set the cursor.
            Assert.Empty(src.Handler_.Seen);
        }

        [Fact]
        public void AllTimeHandlersSeeEveryEventUntilRemoved() {
            var ui = new MouseUIInteraction(null, null,
                FSharpFunc<Cursor, Unit>.FromConverter(c => null), null);
            var root = new HandlerRoot(ui);
            var all = new Recorder();
            // No sources are registered, so the move at x 50 reaches only the all-time handler,
            // and after removal nothing sees the second move.
            root.AddAllTimeHandler(all);
            root.OnMouseEvent(Ev(50, MouseEventType.Move));
            root.RemoveAllTimeHandler(all);
            root.OnMouseEvent(Ev(50, MouseEventType.Move));
            Assert.Single(all.Seen);
        }
    }
}
