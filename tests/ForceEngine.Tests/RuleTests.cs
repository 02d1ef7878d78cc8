/*
 * Tests that components bound to lab models refuse bad input with a false, an empty id or a marker
 * value rather than acting on it. Each test builds its own models through the Lab helpers and
 * binds the component under test to a model id. Refused calls are batched through AllFalse. Logged
 * captures log output, so a test can look for a message or count log lines. Several tests then
 * read the engine component to show that refused calls left its fields unset.
 */
using System;
using AgentSystemExtension;
using Nd.VLab.ForceEngine;
using UnityEngine;
using Xunit;
using static ForceEngine.Tests.Lab;

namespace ForceEngine.Tests
{
    /// <summary>
    /// The rules, branches and error paths the lab script calls rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Runs each call and asserts it returned false. The message carries the call's index in
        /// argument order, so a failure points to the exact lambda in a long batch.
        /// </summary>
        private static void AllFalse(params Func<bool>[] calls)
        {
            for (var i = 0; i < calls.Length; i++)
            {
                Assert.False(calls[i](), "call " + i);
            }
        }

        /// <summary>
        /// A model created with mass 0 must report 1000 from GetMass, and later non-positive writes
        /// fall back to the same value rather than being stored.
        /// </summary>
        [Fact]
        public void MassInGrams_ZeroOrLessFallsBackToOneKilogram()
        {
            var agent = Model(out _, out var id, 0);
            var rb = Bound<AgentComponent_Rigidbody>(agent, id);
            Assert.Equal(1000, rb.GetMass(""));

            // A valid 500 is written first so the 1000 read below comes from the fallback and not
            // from a value left over from creation.
            rb.SetMass("", 500);
            // SetMass still returns true for -5; only the stored value changes to the fallback.
            Assert.True(rb.SetMass("", -5));
            Assert.Equal(1000, rb.GetMass(""));
            // The Mass property follows the same rule: 250 is replaced by the fallback once 0 is
            // written.
            rb.Mass = 250;
            rb.Mass = 0;
            Assert.Equal(1000, rb.Mass);
        }

        [Fact]
        public void Rigidbody_UnknownModelsAndChildPathsAnswerNotFound()
        {
            var agent = Model(out var entity, out var id, 1000, ("bare", 0));
            var rb = Bound<AgentComponent_Rigidbody>(agent, id);

            // AddForceObject signals failure with an empty string, both for a child path the
            // entity lacks and for an entity number no model uses.
            Assert.Equal("", Engine.AddForceObject(entity, "no/such/path", 100, false));
            Assert.Equal("", Engine.AddForceObject(999999, "", 100, false));
            // "bare" exists as a child but is never passed to AddForceObject, so its mass reads 0,
            // the same as the unknown path below.
            Assert.Equal(0, rb.GetMass("bare"));
            Assert.Equal(0, rb.GetMass("nope"));
            AllFalse(() => rb.SetMass("nope", 5), () => rb.GetEnableGravity("nope"), () => rb.SetEnableGravity("nope", true),
                () => rb.SetIsStatic("nope", true), () => rb.SetConstraints("nope", 2), () => rb.ResetCenterOfMass("nope"));
            // The centre-of-mass getter marks an unknown path with positive infinity, while the
            // force and velocity getters below use the zero vector.
            Assert.Equal(Vector3.positiveInfinity, rb.GetCenterOfMass("nope"));
            Assert.Equal(Vector3.zero, rb.GetFinalForce("nope"));
            Assert.Equal(Vector3.zero, rb.GetVelocity("nope"));
        }

        [Fact]
        public void ForceAndMotion_UnknownChildPathsAndIdsAnswerFalse()
        {
            var agent = Model(out var entity, out var id, 1000, ("arm", 0));
            // Only "arm" is registered as a force object here, so the checks below cover both a
            // registered child and a path that does not exist.
            Engine.AddForceObject(entity, "arm", 100, false);
            var force = Bound<AgentComponent_Force>(agent, id);
            var mo = Bound<AgentComponent_KinematicMotion>(agent, id);

            Assert.Equal("", force.AddConstantForce("nope", Vector3.one));
            // The test expects an empty id even for the registered "arm" child, the same answer as
            // the unknown path.
            Assert.Equal("", force.AddConstantForce("arm", Vector3.one));
            AllFalse(() => force.UpdateConstantForce("", "no such force", Vector3.one), () => force.RemoveConstantForce("nope", "1"),
                () => force.AddInstantForce("nope", Vector3.one), () => force.SetInitVelocity("nope", Vector3.one),
                () => mo.StartMotion("arm", Vector3.one, Vector3.one), () => mo.MoveToPosition("nope", Vector3.one));
        }

        [Fact]
        public void Collider_RefusesMaterialBelowZeroAndUnknownChild()
        {
            var agent = Model(out _, out var id, 1000, ("bare", 0));
            var col = Bound<AgentComponent_Collider>(agent, id);

            // Logged returns the captured log text, so each refusal is checked for both its false
            // result and its logged message.
            Assert.Contains("材质类型不符合要求", Logged(() => Assert.False(col.SetFrictionMaterialType("", "", -1))));
            Assert.Contains("child_path路径不存在", Logged(() => Assert.False(col.SetFrictionMaterialType("bare", "", 1))));
            AllFalse(() => col.SetBounceMaterialType("nope", "", 1), () => col.SetColliderEnable("nope", true),
                () => col.EnableUnityFriction("nope", "", true));
        }

        [Fact]
        public void GangGan_RefusesBadAxisLimitsDistanceLinkTypeAndIds()
        {
            var agent = Model(out _, out var id, 1000, ("arm", 0));
            // A second model gives AddLinkForceObject a real id, so the refusal it checks comes
            // from link type 3 and not from the id.
            Model(out _, out var otherId, 500);
            var gg = Bound<AgentComponent_GangGanLink>(agent, id);

            // The first calls each break one argument on an otherwise valid call: a lower-case
            // axis, an angle limit above 90 or below 0, and a distance of 0.
            var log = Logged(() => AllFalse(
                () => gg.InitGangGan("arm", "x", 10, 10),
                () => gg.InitGangGan("arm", "X", 90.5f, 10),
                () => gg.InitGangGan("arm", "X", -1, 10),
                () => gg.InitGangGan("arm", "X", 10, 91),
                () => gg.InitGangGan("arm", "X", 10, -0.5f),
                () => gg.InitGangGan("arm", "X", 10, 10, 0),
                () => gg.InitGangGan("nope", "X", 10, 10),
                () => gg.AddLinkForceObject(0.1f, otherId, 3),
                () => gg.AddLinkForceObject(0.1f, "no such id"),
                () => gg.RemoveLinkForceObject(""),
                () => gg.RemoveLinkForceObject("no such id")));
            // None of the eleven refused calls may set the rotation direction on the engine
            // component.
            Assert.Null(EngineComponent<UnityGangGanLinkComponent>(id).RotationDirect);
            // Each listed text must appear somewhere in the combined log, one for each kind of
            // argument rejected above.
            foreach (var message in new[] { "rotationDirect", "limitRotationAngleType1", "limitRotationAngleType2", "distance", "ObjectType", "linkForceObjectID为空" })
            {
                Assert.Contains(message, log);
            }
        }

        [Fact]
        public void Hook_UnknownTargetsAndPathsAnswerFalse()
        {
            var agent = Model(out _, out var id, 1000);
            Model(out _, out var targetId, 500);
            var hk = Bound<AgentComponent_HookLink>(agent, id);

            // Each call breaks one part: an unknown target id, an unknown path on either end, or
            // an unknown child name in the string overload.
            AllFalse(() => hk.ConnectTarget("no such id", "", Vector3.one, "", Vector3.one),
                () => hk.ConnectTarget(targetId, "nope", Vector3.one, "", Vector3.one),
                () => hk.ConnectTarget(targetId, "", Vector3.one, "nope", Vector3.one),
                () => hk.ConnectTarget(targetId, "", "nope", "", ""),
                () => hk.ConnectTarget(targetId, "", "", "", "nope"),
                () => hk.BreakConnection("nope"));
            // The engine component's target stays null, so no refused call attached anything.
            Assert.Null(EngineComponent<UnityHookLinkComponent>(id).Target);
        }

        [Fact]
        public void Magnet_RefusesNegativeValuesButTheMinusOneRadius()
        {
            var agent = Model(out _, out var id, 1000);
            var magnet = Bound<AgentComponent_Magnet>(agent, id);

            // Zero values with a radius of -1 are accepted, and the getter then reports -1.
            Assert.True(magnet.SetMagnet(0, 0, 0, -1));
            Assert.Equal(-1, magnet.GetOuterRadius());
            // Every other negative value is refused, including a radius of -0.5.
            var log = Logged(() => AllFalse(() => magnet.SetMagnet(-1, 1, 1), () => magnet.SetMagnet(1, -1, 1),
                () => magnet.SetMagnet(1, 1, -1), () => magnet.SetMagnet(1, 1, 1, -0.5f)));
            // The radius still reads -1 and BMagnitude stays 0, so the refused calls wrote
            // nothing.
            Assert.Equal(-1, magnet.GetOuterRadius());
            Assert.Equal(0, EngineComponent<UnityMagnetComponent>(id).BMagnitude);
            // Four refusals give exactly four non-empty log lines, one for each call.
            Assert.Equal(4, log.Split('\n', StringSplitOptions.RemoveEmptyEntries).Length);
        }

        [Fact]
        public void Spring_RefusesLengthsOutOfOrderNegativeStiffnessAndBadPaths()
        {
            var agent = Model(out var entity, out var id, 1000, ("tip", 0.15f), ("bare", 0));
            Engine.AddForceObject(entity, "tip", 10, false);
            var sp = Bound<AgentComponent_SpringLink>(agent, id);
            var spring = EngineComponent<UnitySpringLinkComponent>(id);

            // The first four calls give lengths out of order or a stiffness of -1 on the root
            // path. The fifth uses a child that was never registered, and the connect calls use
            // empty, unknown or unregistered paths.
            AllFalse(() => sp.SetNaturalLength("", -0.1f, 0.2f, -0.2f, 50),
                () => sp.SetNaturalLength("", 0.1f, 0.05f, 0.01f, 50),
                () => sp.SetNaturalLength("", 0.1f, 0.2f, 0.15f, 50),
                () => sp.SetNaturalLength("", 0.1f, 0.2f, 0.05f, -1),
                () => sp.SetNaturalLength("bare", 0.1f, 0.2f, 0.05f, 50),
                () => sp.ConnectTarget("", ""),
                () => sp.ConnectTarget("nope", "tip"),
                () => sp.ConnectTarget("", "nope"),
                () => sp.ConnectTarget("", "bare"),
                () => sp.BreakConnection("nope"));
            // After all the refusals, the engine component's natural length and spring still read
            // 0.
            Assert.Equal((0f, 0f), (spring.NaturalLength, spring.Spring));
            // Three equal lengths and a stiffness of 0 are accepted, so equal lengths and zero
            // stiffness are in range.
            Assert.True(sp.SetNaturalLength("", 0.1f, 0.1f, 0.1f, 0));
            // Shape change uses -1 to mark an unknown path, while the force getters below use 0.
            Assert.Equal(-1, sp.GetShapeChangeValue("nope"));
            Assert.Equal(0, sp.GetShapeChangeForce("nope"));
            Assert.Equal(0, sp.GetTotalForce("nope"));
        }

        [Fact]
        public void PulleyGroup_RefusesAxisCodesOutOfRange()
        {
            var agent = Model(out _, out var id, 1000, ("p1", 0));
            var pg = Bound<AgentComponent_PulleyGroup>(agent, id);
            pg.CreatePulley("a", "p1", 0);

            // Codes 3 for the dynamic group and the pulley, -1 for a new pulley and 4 for the tray
            // are refused, and each refusal logs exactly one line.
            var log = Logged(() => AllFalse(() => pg.BindDynamicGroupTransform("p1", 3), () => pg.BindPulleyTransform("a", "p1", 3),
                () => pg.CreatePulley("b", "p1", -1), () => pg.BindTrayTransform("p1", 4)));
            Assert.Equal(4, log.Split('\n', StringSplitOptions.RemoveEmptyEntries).Length);
            // Code 2 is accepted for the dynamic group, so the refusal above lies at 3 and not
            // lower.
            Assert.True(pg.BindDynamicGroupTransform("p1", 2));
        }

        [Fact]
        public void PulleyGroup_RefusesEmptyIdsAndPaths()
        {
            var agent = Model(out _, out var id, 1000, ("p1", 0));
            var pg = Bound<AgentComponent_PulleyGroup>(agent, id);
            pg.CreatePulley("a", "p1", 0);

            // Twenty calls, each with one empty argument (or null for the pulley path), must give
            // twenty log lines, one for each refusal.
            var log = Logged(() => AllFalse(() => pg.BindDynamicGroupTransform("", 0), () => pg.BindHandleTransform(""),
                () => pg.BindPulleyTransform("", "p1", 0), () => pg.BindPulleyTransform("a", null, 0), () => pg.BindTrayTransform("", 0),
                () => pg.CreatePulley("", "p1", 0), () => pg.CreatePulley("b", "", 0), () => pg.DeletePulley(""),
                () => pg.PutPulleyIntoDynamicGroup(""), () => pg.PutPulleyIntoStaticGroup(""),
                () => pg.RemovePulleyFromDynamicGroup(""), () => pg.RemovePulleyFromStaticGroup(""),
                () => pg.SetHandleConnectPulley("", 0), () => pg.SetTrayConnectPulley("", 0),
                () => pg.InitLineRope("", "p1", "p1", "body", "", 0), () => pg.InitLineRope("r", "", "p1", "body", "", 0),
                () => pg.InitLineRope("r", "p1", "", "body", "", 0), () => pg.InitLineRope("r", "p1", "p1", "", "", 0),
                () => pg.RopeDefaultSetting("", 0.01f), () => pg.DeleteRope("")));
            Assert.Equal(20, log.Split('\n', StringSplitOptions.RemoveEmptyEntries).Length);
        }

        [Fact]
        public void PulleyGroup_LineRopeTypeNeedsPulleyPathForArcs()
        {
            var agent = Model(out _, out var id, 1000, ("p1", 0));
            var pg = Bound<AgentComponent_PulleyGroup>(agent, id);

            // Types 1 and 2 need a pulley path and refuse an empty or null one. Types 3 and -1 are
            // refused with a different message even when a path is given.
            Assert.Contains("_pulleypath参数为空", Logged(() => AllFalse(() => pg.InitLineRope("r", "p1", "p1", "body", "", 1),
                () => pg.InitLineRope("r", "p1", "p1", "body", null, 2))));
            Assert.Contains("_type参数输入错误", Logged(() => AllFalse(() => pg.InitLineRope("r", "p1", "p1", "body", "p1", 3),
                () => pg.InitLineRope("r", "p1", "p1", "body", "", -1))));
            // No rope named "r" was created by the refused calls, so deleting it fails.
            Assert.False(pg.DeleteRope("r"));
        }

        [Fact]
        public void PulleyGroup_IgnoresZeroLinesAndNegativeMassRefusesNegativeDistanceAndRadius()
        {
            var agent = Model(out _, out var id, 1000);
            var pg = Bound<AgentComponent_PulleyGroup>(agent, id);
            // Tray mass 2 and two lines are the values the later refused writes must not replace.
            pg.SetTrayMass(2);
            pg.SetEffectiveLineNumber(2);

            pg.SetEffectiveLineNumber(0);
            pg.SetTrayMass(-1);
            // The expected 9.81 is consistent with mass 2 times 9.81 over 2 lines, so the zero
            // line count and the negative mass were ignored.
            Assert.Equal(9.81f, pg.GetHandleForceValue(), 4);
            pg.SetTrayMass(0);
            // A tray mass of 0 is accepted and gives a handle force of 0.
            Assert.Equal(0, pg.GetHandleForceValue());
            // A negative move distance and a rope radius of 0 are refused, while a move distance
            // of 0 is accepted.
            AllFalse(() => pg.SetMaxMoveDis(-0.1f), () => pg.RopeDefaultSetting("rope.mat", 0));
            Assert.True(pg.SetMaxMoveDis(0));
        }

        [Fact]
        public void UnboundActions_AnswerFalseOrTheirMarkers()
        {
            Model(out _, out var targetId, 500);
            // These components are constructed directly and never passed to Bound, so each acts
            // without a bound object.
            var rp = new AgentComponent_RopeLink();
            var pg = new AgentComponent_PulleyGroup();
            var hk = new AgentComponent_HookLink();
            var magnet = new AgentComponent_Magnet();

            var log = Logged(() => AllFalse(() => rp.InitRope("a", "b", "c", "d", 1, 0.1f), () => rp.SetRopeRadius(0.1f),
                () => rp.SetRopeLength(1), () => rp.DeleteRope(), () => rp.StartNodeConnectTarget(targetId, ""),
                () => rp.EndNodeConnectTarget(targetId, "", Vector3.one), () => rp.StartNodeBreakConnection(), () => rp.EndNodeBreakConnection()));
            // Splitting on the marker gives one more piece than it has matches, so the test
            // expects exactly one marker for each of the eight rope calls.
            Assert.Equal(8, log.Split("RopeLinkAction未绑定对象").Length - 1);
            // An unbound pulley group reports -1 as its handle force, separate from the 0 a bound
            // group returns for zero mass.
            Assert.Equal(-1, pg.GetHandleForceValue());
            AllFalse(() => pg.CreatePulley("a", "p", 0), () => pg.InitLineRope("r", "a", "b", "c", "", 0),
                () => pg.RopeDefaultSetting("rope.mat", 0.1f), () => hk.LockRotation,
                () => hk.ConnectTarget(targetId, "", Vector3.one, "", Vector3.one));
            Assert.Contains("Error: ", Logged(() => Assert.False(magnet.SetMagnet(1, 1, 1))));
        }

        [Fact]
        public void Rope_UnknownTargetsAndNodesAnswerFalse()
        {
            var agent = Model(out _, out var id, 1000);
            Model(out _, out var targetId, 500, ("bare", 0));
            var rp = Bound<AgentComponent_RopeLink>(agent, id);

            // The calls mix an unknown target id with a path the target lacks. A real id with
            // "bare" on the end node, given an offset, is also refused.
            var log = Logged(() => AllFalse(() => rp.StartNodeConnectTarget("no such id", "bare"),
                () => rp.EndNodeConnectTarget(targetId, "nope"), () => rp.StartNodeConnectTarget(targetId, "nope", Vector3.one),
                () => rp.EndNodeConnectTarget(targetId, "bare", Vector3.one), () => rp.StartNodeConnectTarget("no such id", "", Vector3.one),
                () => rp.EndNodeConnectTarget("no such id", "bare", Vector3.one)));
            Assert.Contains("未找到指定的力学对象", log);
            Assert.Contains("未找到指定的ConnectPath节点", log);
            // The start target stays null, so no refused connect attached the rope.
            Assert.Null(EngineComponent<UnityRopeLinkComponent>(id).StartTarget);
        }
    }
}
