/*
 * Runs each lab-script operation through the agent components against the shared static engine,
 * checking results through component getters, Lua recorders or the engine's own components. Scene
 * and Model from Lab give each model a fresh entity, so models left by earlier tests never share
 * an id with new ones. Each test binds components by the root's object id and reaches children
 * through path arguments, where "" means the root. Each test that starts the simulation stops it
 * again before it returns, so the next test begins with the simulation stopped.
 */
using System.Linq;
using ASEVLabForceEngine;
using Autofac;
using AgentSystemExtension;
using Nd.VLab.ForceEngine;
using NLua;
using UnityEngine;
using Xunit;
using static ForceEngine.Tests.Lab;

namespace ForceEngine.Tests
{
    /// <summary>
    /// One test for each thing a lab script does, through the components as the script joins them.
    /// </summary>
    public class LabScriptTests
    {
        /// <summary>
        /// Ten units along y, reused as a force, a velocity and a connection point, so a reading
        /// equal to it shows the value passed through unchanged.
        /// </summary>
        private static readonly Vector3 Up = new Vector3(0, 10, 0);

        [Fact]
        public void AddForceObject_PutsModelAndChildrenInWithGrams()
        {
            // Scene leaves the model out of the engine so the test can add the root and each child
            // with a different overload.
            var agent = Scene(out var entity, ("arm", 0), ("leg", 0));
#pragma warning disable CS0618
            var id = Engine.AddForceObject(entity, 2500, false);
            var legId = Engine.AddChildForceObject(entity, "leg", 300, false);
#pragma warning restore CS0618
            var armId = Engine.AddForceObject(entity, "arm", 500, true);

            // Empty ids are dropped before counting, so any failed add or any shared id brings the
            // count below three.
            Assert.Equal(3, new[] { id, armId, legId }.Where(i => i != "").Distinct().Count());
            // Bound to the root's id, the rigidbody still reads each child's mass through the path
            // argument.
            var rb = Bound<AgentComponent_Rigidbody>(agent, id);
            Assert.Equal(2500, rb.GetMass(""));
            Assert.Equal(500, rb.GetMass("arm"));
            // The arm was added with true as its last argument, which the static flag reads back.
            Assert.True(rb.GetIsStatic("arm"));
            Assert.Equal(300, rb.GetMass("leg"));
        }

        [Fact]
        public void RemoveEnableIgnoreAndSimulation()
        {
            Model(out _, out var a, 1000);
            Model(out _, out var b, 1000);
            var engine = ForceEngineMgr.Instance;
            // Reports a collision of a against b with value 1 and returns whether the engine
            // accepted it.
            bool Collide() => engine.ReportCollision(engine.GetForceObject(a), engine.GetForceObject(b), 1);

            // With the simulation stopped, even two enabled objects give no collision.
            Engine.StopSimulation();
            Assert.False(Collide());
            Engine.StartSimulation();
            Assert.True(Collide());
            Engine.SetEnable(b, false);
            Assert.False(Collide());
            Engine.SetEnable(b, true);
            // Ignoring is set as (b, a) and cleared as (a, b), so the pair is expected to work in
            // either order.
            Engine.IgnoreObjectCollision(b, a, true);
            Assert.False(Collide());
            Engine.IgnoreObjectCollision(a, b, false);
            Assert.True(Collide());
            // After removal the engine returns null for the id instead of a stale object.
            Engine.RemoveForceObject(b);
            Assert.Null(engine.GetForceObject(b));
            Engine.StopSimulation();
        }

        [Fact]
        public void EveryComponent_BindsByIdEntityAndChildPath()
        {
            var agent = Model(out var entity, out var id, 1000, ("arm", 0));
            // The arm gets its own engine object so Bind(entity, "arm") has something to find.
            Engine.AddForceObject(entity, "arm", 100, false);
            // dynamic lets the same calls reach every component type at run time without a shared
            // declared type.
            foreach (dynamic component in new object[]
            {
                new AgentComponent_Rigidbody(), new AgentComponent_Force(), new AgentComponent_Collider(),
                new AgentComponent_GangGanLink(), new AgentComponent_HookLink(), new AgentComponent_Iron(),
                new AgentComponent_Magnet(), new AgentComponent_KinematicMotion(), new AgentComponent_PulleyGroup(),
                new AgentComponent_RopeLink(), new AgentComponent_SpringLink()
            })
            {
                component.Owner = agent;
                Assert.True(component.BindForceObject(id));
                Assert.True(component.Bind(entity));
                Assert.True(component.Bind(entity, "arm"));
                // An unknown id or path returns false instead of throwing, and the loop goes on to
                // the next component.
                Assert.False(component.BindForceObject("no such id"));
                Assert.False(component.Bind(entity, "no/such/path"));
            }

            // Binding by entity and path rebinds to the arm's own object, so "" then means the
            // arm: mass 100; Bind(entity) returns to the root at 1000.
            var rb = new AgentComponent_Rigidbody { Owner = agent };
            Assert.True(rb.Bind(entity, "arm"));
            Assert.Equal(100, rb.GetMass(""));
            Assert.True(rb.Bind(entity));
            Assert.Equal(1000, rb.GetMass(""));
        }

        [Fact]
        public void Rigidbody_MassGravityStaticAndConstraints()
        {
            var agent = Model(out var entity, out var id, 2000, ("arm", 0));
            Engine.AddForceObject(entity, "arm", 500, false);
            var rb = Bound<AgentComponent_Rigidbody>(agent, id);

            Assert.True(rb.SetMass("arm", 750));
            Assert.Equal(750, rb.GetMass("arm"));
            Assert.True(rb.SetEnableGravity("arm", false));
            Assert.False(rb.GetEnableGravity("arm"));
            Assert.True(rb.SetIsStatic("", true));
            Assert.True(rb.GetIsStatic(""));
            // Constraints are passed and read back as an int.
            Assert.True(rb.SetConstraints("", 6));
            Assert.Equal(6, rb.GetConstraints(""));

            // The properties act on the root, just like calls with the path "".
            rb.Mass = 1500;
            Assert.Equal(1500, rb.GetMass(""));
            rb.EnableGravity = false;
            Assert.False(rb.GetEnableGravity(""));
            rb.IsStatic = false;
            Assert.False(rb.GetIsStatic(""));
            rb.constraints = 2;
            Assert.Equal(2, rb.GetConstraints(""));
            Assert.Equal((1500, false, false, 2), (rb.Mass, rb.EnableGravity, rb.IsStatic, rb.constraints));
        }

        [Fact]
        public void Rigidbody_CenterOfMass()
        {
            var agent = Model(out _, out var id, 1000);
            var rb = Bound<AgentComponent_Rigidbody>(agent, id);
            var cog = new Vector3(1, 2, 3);

            // Without a path the centre of mass is set on the root; the reset overloads return it
            // to zero.
            rb.SetCenterOfMass(cog);
            Assert.Equal(cog, rb.GetCenterOfMass(""));
            Assert.True(rb.ResetCenterOfMass(""));
            Assert.Equal(Vector3.zero, rb.GetCenterOfMass());
            rb.SetCenterOfMass(cog);
            Assert.Equal(cog, rb.GetCenterOfMass());
            rb.ResetCenterOfMass();
            Assert.Equal(Vector3.zero, rb.GetCenterOfMass(""));
        }

        [Fact]
        public void Rigidbody_ReadsForcesByTypeAndVelocity()
        {
            var agent = Model(out _, out var id, 2000);
            var rb = Bound<AgentComponent_Rigidbody>(agent, id);
            var force = Bound<AgentComponent_Force>(agent, id);
            // Mass 2000 g is 2 kg, so gravity is 2 × -9.81 = -19.62 in y and the total with this
            // force is 10 - 19.62 = -9.62.
            force.AddConstantForce("", Up, true);

            // The type value 65535 gives the sum of gravity and the constant force, the same as
            // the overload with no arguments.
            Assert.Equal(10 - 19.62, rb.GetFinalForce("", 65535).y, 4);
            Assert.Equal(rb.GetFinalForce("", 65535), rb.GetFinalForce());
            Assert.Equal(-19.62, rb.GetFinalForce("", (int)ForceType.Gravity).y, 4);
            Assert.Equal(Up, rb.GetFinalForce("", (int)ForceType.Constant));
            // GetForces holds two entries here, with the constant force at index 1.
            Assert.Equal(Up, rb.GetForces()[1]);
            Assert.Equal(2, rb.GetForces().Length);

            // SetInitVelocity sets the velocity directly, so it reads back as Up.
            force.SetInitVelocity("", Up);
            Assert.Equal(Up, rb.GetVelocity(""));
            Assert.Equal(Up, rb.GetVelocity());
        }

        [Fact]
        public void Rigidbody_CollisionCallsLua()
        {
            // The Lua state is disposed at the end of the test, after the recorder has been read.
            using var lua = new Lua();
            var agent = Model(out var entity, out var id, 1000, ("arm", 0));
            var armId = Engine.AddForceObject(entity, "arm", 100, false);
            Model(out var otherEntity, out _, 1000, ("wheel", 0));
            var wheelId = Engine.AddForceObject(otherEntity, "wheel", 100, false);
            var rb = Bound<AgentComponent_Rigidbody>(agent, id);
            // Recorder also sets the agent's instance table, which the callback receives first.
            rb.RegisterCollisionCallBack(entity, "arm", Recorder(lua, agent));
            var engine = ForceEngineMgr.Instance;

            Engine.StartSimulation();
            // The wheel is reported first and the arm second, with value 3.
            engine.ReportCollision(engine.GetForceObject(wheelId), engine.GetForceObject(armId), 3);
            var last = Last(lua);
            Assert.Equal("lab", ((LuaTable)last[0])["name"]);
            // After the table come the arm's entity and path, then the other model's entity and
            // path, then the value; Lua integers arrive as long.
            Assert.Equal(new object[] { (long)entity, "arm", (long)otherEntity, "wheel", 3L }, last.Skip(1));
            // Once the pair is ignored the second report calls nothing, so the count stays at 1.
            Engine.IgnoreObjectCollision(armId, wheelId, true);
            engine.ReportCollision(engine.GetForceObject(wheelId), engine.GetForceObject(armId), 3);
            Assert.Equal(1, lua.GetNumber("calls"));
            Engine.StopSimulation();
        }

        [Fact]
        public void Force_ConstantForcesAddUpdateRemove()
        {
            var agent = Model(out _, out var id, 1000);
            var rb = Bound<AgentComponent_Rigidbody>(agent, id);
            var force = Bound<AgentComponent_Force>(agent, id);
            int constant = (int)ForceType.Constant;

            // AddConstantForce returns a handle; the overload without a path adds to the root, so
            // the two forces sum to (1, 10, 0).
            var up = force.AddConstantForce("", Up);
            var side = force.AddConstantForce(new Vector3(1, 0, 0));
            Assert.Equal(new Vector3(1, 10, 0), rb.GetFinalForce("", constant));
            Assert.True(force.UpdateConstantForce("", up, new Vector3(0, 20, 0)));
            Assert.Equal(new Vector3(1, 20, 0), rb.GetFinalForce("", constant));
            // Removing by handle works with or without the path, and removing the same handle
            // again returns false.
            Assert.True(force.RemoveConstantForce(side));
            Assert.True(force.RemoveConstantForce("", up));
            Assert.Equal(Vector3.zero, rb.GetFinalForce("", constant));
            Assert.False(force.RemoveConstantForce("", up));
        }

        [Fact]
        public void Force_InstantForceAndInitialVelocity()
        {
            var agent = Model(out _, out var id, 2000);
            var rb = Bound<AgentComponent_Rigidbody>(agent, id);
            var force = Bound<AgentComponent_Force>(agent, id);

            // With 2 kg of mass, an instant force of 4 adds 4 ÷ 2 = 2 to the velocity each time:
            // 2, then 4.
            Assert.True(force.AddInstantForce("", new Vector3(4, 0, 0)));
            Assert.Equal(new Vector3(2, 0, 0), rb.GetVelocity());
            Assert.True(force.AddInstantForce(new Vector3(4, 0, 0)));
            Assert.Equal(new Vector3(4, 0, 0), rb.GetVelocity());
            // SetInitVelocity replaces the velocity instead of adding to it, so the x part is
            // gone.
            Assert.True(force.SetInitVelocity("", new Vector3(0, 0, 5)));
            Assert.Equal(new Vector3(0, 0, 5), rb.GetVelocity());
        }

        [Fact]
        public void Collider_MaterialsTriggerEnableAndFriction()
        {
            // None of the children are in the engine; colliders are still found by path, nested
            // ones such as arm/tip included.
            var agent = Model(out _, out var id, 1000, ("arm", 0), ("arm/tip", 0));
            var col = Bound<AgentComponent_Collider>(agent, id);

            Assert.True(col.SetFrictionMaterialType("", "", 7));
            Assert.True(col.SetBounceMaterialType("", "arm", 2));
            Assert.True(col.SetColliderIsTrigger("", "arm/tip", true));
            Assert.True(col.SetColliderEnable("arm", false, true));
            Assert.True(col.EnableUnityFriction("", "", true));
            Assert.False(col.SetColliderIsTrigger("", "no/such/path", true));
            // Type 7 is accepted and 8 rejected with false and a logged message, which the test
            // matches.
            var log = Logged(() => Assert.False(col.SetFrictionMaterialType("", "", 8)));
            Assert.Contains("材质类型不符合要求", log);
        }

        [Fact]
        public void Collider_FrictionCallsLua()
        {
            using var lua = new Lua();
            var agent = Model(out _, out var id, 1000);
            var other = Model(out _, out var otherId, 1000);
            var col = Bound<AgentComponent_Collider>(agent, id);
            col.SetFrictionMaterialType("", "", 3);
            col.RegisterFrictionCallBack(Recorder(lua, agent));
            // The other model moves up, so its velocity is what the friction callback reports.
            Bound<AgentComponent_Force>(other, otherId).SetInitVelocity("", Up);
            var engine = ForceEngineMgr.Instance;

            Engine.StartSimulation();
            // The collision is reported with the collider's own model first and value 1.
            engine.ReportCollision(engine.GetForceObject(id), engine.GetForceObject(otherId), 1);
            Engine.StopSimulation();
            var last = Last(lua);
            Assert.Equal("lab", ((LuaTable)last[0])["name"]);
            // The friction callback gets the agent's table, the material type set above (3) and
            // the other object's velocity.
            Assert.Equal(new object[] { 3L, Up }, last.Skip(1));
        }

        [Fact]
        public void GangGan_InitLinkAndUnlink()
        {
            var agent = Model(out _, out var id, 1000, ("arm", 0));
            Model(out _, out var otherId, 500);
            var gg = Bound<AgentComponent_GangGanLink>(agent, id);

            // The engine's lever component takes the arm's transform and direction Z, and its
            // distance then reads 0.025.
            Assert.True(gg.InitGangGan("arm", "Z", 0, 90));
            var lever = EngineComponent<UnityGangGanLinkComponent>(id);
            Assert.Equal(("arm", "Z", 0.025f), (lever.GangGan.gameObject.name, lever.RotationDirect, lever.Distance));
            // Linking an object already linked fails, as does removing one that is no longer
            // linked.
            Assert.True(gg.AddLinkForceObject(0.2f, otherId, 2));
            Assert.False(gg.AddLinkForceObject(0.2f, otherId));
            Assert.True(gg.RemoveLinkForceObject(otherId));
            Assert.False(gg.RemoveLinkForceObject(otherId));
        }

        [Fact]
        public void HookLink_ConnectByPointsOrAnchorsBreakAndLock()
        {
            var agent = Model(out _, out var id, 1000, ("eye", 0.3f));
            // Neither ring nor ring/tip is added to the engine, so they act only as anchor points
            // on the target model.
            Model(out _, out var targetId, 500, ("ring", 2), ("ring/tip", 2.5f));
            var hk = Bound<AgentComponent_HookLink>(agent, id);
            var hook = EngineComponent<UnityHookLinkComponent>(id);

            // With vector arguments the target and self points are stored exactly as given.
            Assert.True(hk.ConnectTarget(targetId, "", Up, "", Vector3.one));
            Assert.Equal((targetId, Up, Vector3.one), (hook.Target.ObjectId, hook.TargetPoint, hook.SelfPoint));
            Assert.True(hk.BreakConnection(""));
            Assert.Null(hook.Target);
            // With names, each anchor becomes its position relative to its model's root: ring at
            // (2, 0, 0) and eye at (0.3, 0, 0).
            Assert.True(hk.ConnectTarget(targetId, "", "ring", "", "eye"));
            Assert.Equal((targetId, new Vector3(2, 0, 0), new Vector3(0.3f, 0, 0)), (hook.Target.ObjectId, hook.TargetPoint, hook.SelfPoint));
            // A target path plus an anchor name finds tip under ring, at 2.5, while the target
            // object stays the model itself.
            Assert.True(hk.ConnectTarget(targetId, "ring", "tip", "", ""));
            Assert.Equal((targetId, new Vector3(2.5f, 0, 0)), (hook.Target.ObjectId, hook.TargetPoint));
            hk.LockRotation = true;
            Assert.True(hk.LockRotation);
        }

        [Fact]
        public void MagnetAndIron_ForceRadiusAttractAndIronSwitch()
        {
            var magnetAgent = Model(out _, out var magnetId, 1000);
            var ironAgent = Model(out _, out var ironId, 500);
            // The iron sits 2 along z from the magnet.
            magnetAgent.agentObj.transform.position = new Vector3(100, 0, 0);
            ironAgent.agentObj.transform.position = new Vector3(100, 0, 2);
            var iron = Bound<AgentComponent_Iron>(ironAgent, ironId);
            var magnet = Bound<AgentComponent_Magnet>(magnetAgent, magnetId);

            // Outer radius 2.5 reaches the iron at distance 2, giving a force of 3 along z toward
            // it; repulsion flips the sign.
            Assert.True(magnet.SetMagnet(2, 3, 0.5f, 2.5f));
            Assert.Equal(2.5f, magnet.GetOuterRadius());
            Assert.Equal(new Vector3(0, 0, 3), magnet.GetMagnetForce());
            magnet.SetAttract(false);
            Assert.Equal(new Vector3(0, 0, -3), magnet.GetMagnetForce());
            // Disabling the iron gives a zero force even though it lies within range.
            iron.IsEnableIron(false);
            Assert.Equal(0, magnet.GetMagnetForce().magnitude);
            iron.IsEnableIron(true);
            // An outer radius of 1.5 no longer reaches distance 2, so the force is zero again.
            Assert.True(magnet.SetMagnet(2, 3, 0.5f, 1.5f));
            Assert.Equal(0, magnet.GetMagnetForce().magnitude);
        }

        [Fact]
        public void KinematicMotion_StartChangeSetStopAndMove()
        {
            var agent = Model(out _, out var id, 1000);
            var mo = Bound<AgentComponent_KinematicMotion>(agent, id);
            var motion = EngineComponent<UnityMotionComponent>(id);

            Assert.True(mo.StartMotion("", Up, Vector3.zero));
            // ChangeMotion replaces both the velocity and the acceleration while the motion runs.
            Assert.True(mo.ChangeMotion("", Vector3.one, Up));
            Assert.Equal((true, Vector3.one, Up), (motion.IsMoving, motion.Velocity, motion.Acceleration));
            Assert.True(mo.StopMotion(""));
            // Once stopped, ChangeMotion fails; SetMotion starts moving again.
            Assert.False(mo.ChangeMotion("", Up, Up));
            Assert.True(mo.SetMotion("", Up, Vector3.zero));
            Assert.True(motion.IsMoving);
            // MoveToPosition sets the agent's root transform itself.
            Assert.True(mo.MoveToPosition("", new Vector3(5, 0, 0)));
            Assert.Equal(new Vector3(5, 0, 0), agent.agentObj.transform.position);
        }

        [Fact]
        public void PulleyGroup_PulleysAndTheirGroups()
        {
            var agent = Model(out _, out var id, 1000, ("p1", 0), ("p2", 0));
            var pg = Bound<AgentComponent_PulleyGroup>(agent, id);

            Assert.True(pg.CreatePulley("a", "p1", 0));
            // Pulley names are unique: a second "a" fails even with another transform, but
            // BindPulleyTransform rebinds it.
            Assert.False(pg.CreatePulley("a", "p2", 0));
            Assert.True(pg.BindPulleyTransform("a", "p2", 2));
            Assert.True(pg.PutPulleyIntoDynamicGroup("a"));
            Assert.True(pg.RemovePulleyFromDynamicGroup("a"));
            Assert.True(pg.PutPulleyIntoStaticGroup("a"));
            Assert.True(pg.RemovePulleyFromStaticGroup("a"));
            // Removing from a group a pulley no longer in it returns false.
            Assert.False(pg.RemovePulleyFromStaticGroup("a"));
            Assert.True(pg.DeletePulley("a"));
            // After DeletePulley the name is gone, so group calls on it fail.
            Assert.False(pg.PutPulleyIntoDynamicGroup("a"));
        }

        [Fact]
        public void PulleyGroup_GroupSetUpAndHandleForce()
        {
            var agent = Model(out _, out var id, 1000, ("group", 0), ("handle", 0), ("tray", 0), ("p1", 0));
            var pg = Bound<AgentComponent_PulleyGroup>(agent, id);

            Assert.True(pg.BindDynamicGroupTransform("group", 1));
            Assert.True(pg.BindHandleTransform("handle"));
            Assert.True(pg.BindTrayTransform("tray", 3));
            Assert.True(pg.CreatePulley("a", "p1", 0));
            Assert.True(pg.SetHandleConnectPulley("a", 1));
            Assert.True(pg.SetTrayConnectPulley("a", 0));
            pg.SetTrayMass(2);
            pg.SetEffectiveLineNumber(4);
            // The handle force is the tray mass times gravity spread over the lines: 2 × 9.81 ÷ 4
            // = 4.905.
            Assert.Equal(4.905f, pg.GetHandleForceValue(), 4);
            pg.SetDragObject(true);
            Assert.True(pg.SetMaxMoveDis(0.5f));
            pg.ChangePulleyGroupType(1);
            var group = EngineComponent<PulleyGroupComponent>(id);
            // The setters above reach the engine's pulley group component unchanged.
            Assert.Equal((true, 0.5f, 1), (group.DragObject, group.MaxMoveDis, group.GroupType));
        }

        [Fact]
        public void PulleyGroup_LineRopes()
        {
            var agent = Model(out _, out var id, 1000, ("handle", 0), ("tray", 0), ("p1", 0));
            var pg = Bound<AgentComponent_PulleyGroup>(agent, id);

            Assert.True(pg.RopeDefaultSetting("rope.mat", 0.01f));
            Assert.True(pg.InitLineRope("r0", "handle", "tray", "body", "", 0));
            Assert.True(pg.InitLineRope("r1", "handle", "p1", "body", "p1", 1));
            Assert.True(pg.InitLineRope("r2", "p1", "tray", "body", "p1", 2));
            // An unknown transform path makes InitLineRope fail.
            Assert.False(pg.InitLineRope("r3", "handle", "no/such/path", "body", "", 0));
            Assert.True(pg.DeleteRope("r0"));
            // Deleting a rope name a second time returns false.
            Assert.False(pg.DeleteRope("r0"));
        }

        [Fact]
        public void RopeLink_InitRadiusLengthFreezeDelete()
        {
            var agent = Model(out _, out var id, 1000);
            var rp = Bound<AgentComponent_RopeLink>(agent, id);
            var rope = EngineComponent<UnityRopeLinkComponent>(id);

            Assert.True(rp.InitRope("start", "end", "body", "rope.mat", 2, 0.05f));
            // The rope's maximum length and radius come from the last two InitRope arguments.
            Assert.Equal((2f, 0.05f), (rope.MaxLength, rope.Radius));
            Assert.True(rp.SetRopeRadius(0.1f));
            Assert.True(rp.SetRopeLength(1.5f));
            rp.FreezeRope(true);
            Assert.Equal((0.1f, 1.5f, true), (rope.Radius, rope.Length, rope.Frozen));
            Assert.True(rp.DeleteRope());
            // DeleteRope clears the engine component's paths to null.
            Assert.Null(rope.Paths);
        }

        [Fact]
        public void RopeLink_EndsConnectByPointOrNodeAndBreak()
        {
            var agent = Model(out _, out var id, 1000);
            Model(out var targetEntity, out var targetId, 500, ("knot", 0.5f));
            // The knot gets its own engine object, unlike the anchors in the hook test.
            var knotId = Engine.AddForceObject(targetEntity, "knot", 10, false);
            var rp = Bound<AgentComponent_RopeLink>(agent, id);
            var rope = EngineComponent<UnityRopeLinkComponent>(id);

            // With a point, the path names a child object: the start's target becomes the knot's
            // own id.
            Assert.True(rp.StartNodeConnectTarget(targetId, "knot", Up));
            // Without a point, the path is an anchor on the target: the end stays on the model at
            // the knot's offset (0.5, 0, 0).
            Assert.True(rp.EndNodeConnectTarget(targetId, "knot"));
            Assert.Equal((knotId, Up), (rope.StartTarget.ObjectId, rope.StartPoint));
            Assert.Equal((targetId, new Vector3(0.5f, 0, 0)), (rope.EndTarget.ObjectId, rope.EndPoint));
            Assert.True(rp.StartNodeBreakConnection());
            Assert.True(rp.EndNodeBreakConnection());
            // Both ends are null after breaking.
            Assert.Null(rope.StartTarget ?? rope.EndTarget);
            // The same rule holds the other way round: path only gives the anchor offset, while ""
            // with a point keeps that point.
            Assert.True(rp.StartNodeConnectTarget(targetId, "knot"));
            Assert.True(rp.EndNodeConnectTarget(targetId, "", Up));
            Assert.Equal((targetId, new Vector3(0.5f, 0, 0)), (rope.StartTarget.ObjectId, rope.StartPoint));
            Assert.Equal((targetId, Up), (rope.EndTarget.ObjectId, rope.EndPoint));
        }

        [Fact]
        public void SpringLink_ConnectLengthsStiffnessAxisAndBreak()
        {
            var agent = Model(out var entity, out var id, 1000, ("tip", 0.15f));
            Engine.AddForceObject(entity, "tip", 10, false);
            var sp = Bound<AgentComponent_SpringLink>(agent, id);

            Assert.True(sp.SetNaturalLength("", 0.1f, 0.2f, 0.05f, 50));
            Assert.True(sp.ConnectTarget("", "tip"));
            // The tip sits 0.15 from the root, and the change reads 0.05.
            Assert.Equal(0.05, sp.GetShapeChangeValue(""), 4);
            // The action resolved from the container is bound to the same id, so its SetSpring
            // changes what the component reads next.
            var action = DependencyInjection.Container.Resolve<ISpringLinkAction>();
            Assert.True(action.BindForceObject(id));
            Assert.True(action.SetSpring("", 100));
            // The force readings fit spring value times change: 50 × 0.05 = 2.5, and after
            // SetSpring, 100 × 0.05 = 5.
            Assert.Equal(5, sp.GetShapeChangeForce(""), 4);
            sp.Axis = 2;
            Assert.Equal(2, sp.Axis);
            // Axis 2 reaches the engine component as Axis_Z.
            Assert.Equal(AxisType.Axis_Z, EngineComponent<UnitySpringLinkComponent>(id).Axis);
            Assert.True(sp.BreakConnection(""));
            // Breaking the connection brings the change back to 0.
            Assert.Equal(0, sp.GetShapeChangeValue(""));
        }

        [Fact]
        public void SpringLink_ReadingsAndLuaCallback()
        {
            using var lua = new Lua();
            var agent = Model(out var entity, out var id, 1000, ("tip", 0.15f));
            Engine.AddForceObject(entity, "tip", 10, false);
            var sp = Bound<AgentComponent_SpringLink>(agent, id);
            // The callback is registered before the spring is set up, so it sees the calls below.
            sp.RegisterShapeChangeCallBack(Recorder(lua, agent));

            sp.SetNaturalLength("", 0.1f, 0.2f, 0.05f, 50);
            sp.ConnectTarget("", "tip");
            Assert.Equal(0.05, sp.GetShapeChangeValue(""), 4);
            Assert.Equal(2.5, sp.GetShapeChangeForce(""), 4);
            // The total force equals the shape-change force here, 2.5.
            Assert.Equal(2.5, sp.GetTotalForce(""), 4);
            var last = Last(lua);
            Assert.Equal("lab", ((LuaTable)last[0])["name"]);
            Assert.Equal(0.05, (double)last[1], 4);
            Assert.Equal(2.5, (double)last[2], 4);
            // By the end of these steps the callback has run twice, the last time with the table,
            // the change 0.05 and the force 2.5.
            Assert.Equal(2, lua.GetNumber("calls"));
        }
    }
}
