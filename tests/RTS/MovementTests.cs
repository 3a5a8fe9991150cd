/*
 * Tests for unit movement and ranks: each test makes its own world, places objects through
 * RtsWorldSetup, gives a Move, calls Update tick by tick and then checks state and position.
 * RunUntilIdle holds the shared tick loop. It updates the unit, runs an optional check and returns
 * once the unit is Idle. It fails on any state other than Moving, and fails if the unit is still
 * moving after 1999 ticks. Each test disposes its world at the end.
 */
using Xunit;
using static thrts3.Tests.RTSCore.RtsWorldSetup;

namespace thrts3.Tests.RTSCore
{
    public class MovementTests
    {
        /// <summary>
        /// Updates the unit until it is idle, checking each tick; returns the ticks taken.
        /// </summary>
        static int RunUntilIdle(RTS.Object unit, System.Action<RTS.Object> eachTick = null)
        {
            // The count starts at 1, so the returned value equals the number of Update calls made.
            // The cap turns a unit that never stops into a failure rather than a hang.
            for (int tick = 1; tick < 2000; tick++)
            {
                unit.Update();
                // The check runs after every Update, the last one included, so it sees each
                // position the unit passes through.
                eachTick?.Invoke(unit);
                var state = unit.GetState();
                if (state == RTS.ObjectState.Idle) return tick;
                // Any state other than Moving or Idle fails here, so a moving unit must stay
                // Moving on every tick until it stops.
                Assert.Equal(RTS.ObjectState.Moving, state);
            }
            throw new Xunit.Sdk.XunitException("the unit never stopped");
        }

        [Fact]
        public void MoveGoesRoundAWallOfBuildingsAndEndsIdleAtTheGoal()
        {
            var world = RTS.World.Create(32, 32, 16, 1, 120, 120);
            // A wall on column 10, rows 0..20; the way round is above row 20.
            for (int y = 0; y <= 20; y++) Building(world, 168, (y + 0.5f) * 16, 16);
            var unit = Unit(world, 88, 80);

            unit.Move(new RTS.PointF(248, 80));
            Assert.Equal(RTS.ObjectState.Moving, unit.GetState());
            // The rectangle centred at (168, 168), 16 wide and 336 tall, is the whole wall as one
            // box. The small negative tolerance allows float rounding while the unit's circle
            // never enters the wall.
            RunUntilIdle(unit, u => Assert.True(Gap(u, 168, 10.5f * 16, 16, 21 * 16) >= -0.001f));

            var p = unit.GetPosition();
            // The last argument compares to 2 decimal places.
            Assert.Equal(248f, p.X, 2);
            Assert.Equal(80f, p.Y, 2);
            world.Dispose();
        }

        [Fact]
        public void ATargetInsideABuildingStopsBesideItOnTheMoversSide()
        {
            var world = RTS.World.Create(32, 32, 16, 1, 120, 120);
            // The 48-square building spans x 304 to 352, and the target is its centre.
            Building(world, 328, 168, 48);
            var unit = Unit(world, 100, 168);

            unit.Move(new RTS.PointF(328, 168));
            RunUntilIdle(unit);

            // Close enough to gather (Unit.cs needs 5 or less).
            Assert.InRange(Gap(unit, 328, 168, 48, 48), 0f, 5f);
            // The unit started at x = 100, left of the building, so it must stop on that side.
            Assert.True(unit.GetPosition().X < 328);
            world.Dispose();
        }

        [Fact]
        public void AStandingUnitInTheWayIsPassedAndTheMoverStaysMovingUntilItArrives()
        {
            var world = RTS.World.Create(32, 32, 16, 1, 120, 120);
            // This unit stands on the straight line from x = 100 to x = 300.
            Unit(world, 200, 100);
            var unit = Unit(world, 100, 100);

            unit.Move(new RTS.PointF(300, 100));
            RunUntilIdle(unit);

            Assert.Equal(300f, unit.GetPosition().X, 2);
            world.Dispose();
        }

        [Fact]
        public void MovesThatGoNowhereLeaveTheObjectIdle()
        {
            var world = RTS.World.Create(32, 32, 16, 1, 120, 120);
            var building = Building(world, 40, 40, 48);
            // A fixed object with speed 0 stays Idle after Move.
            building.Move(new RTS.PointF(300, 300));
            Assert.Equal(RTS.ObjectState.Idle, building.GetState());

            var unit = Unit(world, 200, 200);
            unit.Move(unit.GetPosition());
            Assert.Equal(RTS.ObjectState.Idle, unit.GetState());

            unit.Move(new RTS.PointF(300, 300));
            // Free is called without a further Update, and the state must already be Idle.
            unit.Free();
            Assert.Equal(RTS.ObjectState.Idle, unit.GetState());
            world.Dispose();
        }

        [Fact]
        public void ARankRunsFromMoveUntilEveryMemberHasStopped()
        {
            var world = RTS.World.Create(64, 64, 16, 1, 120, 120);
            var units = new RTS.Object[5];
            // Starts are 20 apart with radius 7.5, leaving a gap of 5 between neighbours.
            for (int i = 0; i < units.Length; i++) units[i] = Unit(world, 100, 100 + i * 20);
            var rank = RTS.Rank.Create(world);
            Assert.False(rank.IsRunning());
            foreach (var u in units) rank.AddObject(u);

            rank.Move(new RTS.PointF(600, 400));
            Assert.True(rank.IsRunning());
            int ticks = 0;
            // The postfix increment allows at most 2000 passes.
            while (rank.IsRunning() && ticks++ < 2000)
            {
                // All members are updated before the rank on each pass.
                foreach (var u in units) u.Update();
                rank.Update();
            }

            Assert.False(rank.IsRunning());
            for (int i = 0; i < units.Length; i++)
            {
                var p = units[i].GetPosition();
                Assert.Equal(RTS.ObjectState.Idle, units[i].GetState());
                Assert.True(RTS.Utils.GetDistance(p.X, p.Y, 600, 400) < 60);
                for (int j = 0; j < i; j++)
                {
                    var q = units[j].GetPosition();
                    // The circle-to-circle overload with radius 7.5 for both members.
                    Assert.True(RTS.Utils.GetDistance(p.X, p.Y, 7.5f, q.X, q.Y, 7.5f) >= 0);
                }
            }

            // A member that resigns no longer holds the rank.
            rank.Move(new RTS.PointF(100, 100));
            foreach (var u in units) u.ResignFromRank();
            // One rank Update after every member resigns is enough to stop it.
            rank.Update();
            Assert.False(rank.IsRunning());
            world.Dispose();
        }
    }
}
