/*
 * Checks world map pan inertia: an ended drag gesture keeps its velocity, which the inertia system
 * reduces on each execution until it reaches zero, and the gesture stays on the core context.
 */
using Entitas;
using UnityEngine;
using Xunit;

namespace Tests.WorldMap
{
    public class PanGroundInertiaSystemTests
    {
        [Fact]
        public void AReleasedDragSlowsDownFrameByFrameUntilItStops()
        {
            Repo.cleanupCore();
            var inertia = new ReactiveEntitySystem(Repo.core, new PanGroundInertiaSystem());
            Repo.core.ReplaceDragGesture(Vector3.zero, Vector3.zero, new Vector2(10f, -4f), ContinuousGesturePhase.Ended, null);

            inertia.Execute();
            // After one execution (10, -4) has become (8.5, -3.4), which is 0.85 of each
            // component.
            Assert.Equal(8.5f, Repo.core.dragGesture.velocity.x, 3);
            Assert.Equal(-3.4f, Repo.core.dragGesture.velocity.y, 3);

            int frames = 1;
            while (Repo.core.dragGesture.velocity != Vector2.zero && frames < 200)
            {
                inertia.Execute();
                frames++;
            }
            // The velocity reaches exactly zero within 30 to 100 executions.
            Assert.InRange(frames, 30, 100);
            Assert.True(Repo.core.hasDragGesture);
        }
    }
}
