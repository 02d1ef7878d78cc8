/*
 * Declares the contracts between callers and the force engine: one engine-wide interface, and a
 * set of per-feature action interfaces. The engine-wide interface adds and removes objects,
 * enables them, sets collision ignoring between pairs, and starts or stops the simulation. Every
 * feature interface extends IForceEngineBaseComponent, so an instance is first bound to a force
 * object by id, or to an entity and child path, and its other members then act on that binding.
 * The rope, magnet, spring and rigidbody interfaces are implemented by the action classes in
 * FreeForceObject.cs, which report lookup failures as false or as fallback values.
 */
using System;
using Autofac;
using Nd.VLab.ForceEngine;
using UnityEngine;
using ASETool;

namespace ASEVLabForceEngine
{
    /// <summary>
    /// 力学引擎里面接口，全局
    /// </summary>
    public interface IForceEngineAction
    {
   
        /// <summary>
        /// 添加一个物体到力学引擎中，物体必须具有,
        /// PhysicsEntityComponent 代码中添加备注用于静态检查
        /// </summary>
        string AddForceObject(ulong entityID, float mass,bool isStatic);

        /// <summary>
        /// 添加一个物体的子节点到力学引擎中，物体必须具有,
        /// PhysicsEntityComponent 代码中添加备注用于静态检查
        /// </summary>
        string AddForceObject(ulong entityID, string childPath, float mass, bool isStatic);
        /// <summary>
        /// 从引擎中移除物体，具有备注信息： ForceObject
        /// </summary>
        void RemoveForceObject(string objectId);


        /// <summary>
        /// 设置启用状态
        /// </summary>
        void SetEnable(string objectId, bool enable);

        /// <summary>
        /// 忽略碰撞
        /// </summary>
        void IgnoreObjectCollision(string obj1, string obj2, bool ignore);


        /// <summary>
        /// Start and stop come as a pair, and the interface offers no way to ask whether the
        /// simulation is running.
        /// </summary>
        void StartSimulation();

        void StopSimulation();
    }

    /// <summary>
    /// 力学对象具有的一些基础方法
    /// </summary>
    public interface IForceEngineBaseComponent: ISRBindEntity
    {                
        /// <summary>
        /// BindForceObject targets an engine object by its string id; MagnetAction overrides it to
        /// also register the magnet with ForceMagnetMgr.
        /// </summary>
        bool BindForceObject(string objectId); 
        /// <summary>
        /// Bind addresses the target by entity id plus child path instead of by force-object id.
        /// </summary>
        bool Bind(ulong entityId, string child_path);
    }

    /// <summary>
    /// 绳子
    /// </summary>
    public interface IRopeLinkAction : IForceEngineBaseComponent
    {
        bool InitRope(string _startpath, string _endpath, string _body, string _matpath, float _maxLength, float _radius);

        bool SetRopeRadius(float s);

        bool SetRopeLength(float value);

        void SetColliderTrigger(bool value);

        bool DeleteRope();

        /// <summary>
        /// The overload with _connectPoint takes the point from the caller, while the one with
        /// targetConnectPath computes it from a node's position in the target's local space.
        /// </summary>
        bool StartNodeConnectTarget(string targetObjectId, string targetChildPath, Vector3 _connectPoint);

        bool StartNodeConnectTarget(string targetObjectId, string targetConnectPath);

        bool StartNodeBreakConnection();

        bool EndNodeConnectTarget(string targetObjectId, string targetChildPath, Vector3 _connectPoint);

        bool EndNodeConnectTarget(string targetObjectId, string targetConnectPath);

        bool EndNodeBreakConnection();

        void FreezeRope(bool freeze);
    }

    /// <summary>
    /// 磁铁类，磁性
    /// </summary>
    public interface IMagnetAction : IForceEngineBaseComponent
    {
        /// <summary>
        /// In MagnetAction this always returns true, and radius is what GetOuterRadius later
        /// returns.
        /// </summary>
        bool SetMagnet(float b, float k, float s, float radius);

        Vector3 GetMagnetForce();

        float GetOuterRadius();

        void SetAttract(bool attract);
    }

    /// <summary>
    /// 弹簧，
    /// </summary>
    public interface ISpringLinkAction : IForceEngineBaseComponent
    {
        // 连接目标
        bool ConnectTarget(string selfChildPath, string targetChildPath);

        bool BreakConnection(string selfChildPath);

        bool SetSpring(string selfChildPath, float spring);

        bool SetNaturalLength(string selfChildPath, float natureLength, float maxLength, float minLength, float springRatio);

        /// <summary>
        /// Axis is an int from 0 to 2 for X to Z; reading an unmapped axis gives -1.
        /// </summary>
        int Axis { get; set; }

        /// <summary>
        /// With selfChildPath "" these act on the bound component; a failed lookup gives -1 here
        /// and 0 for the two force getters.
        /// </summary>
        double GetShapeChangeValue(string selfChildPath);

        double GetShapeChangeForce(string selfChildPath);

        double GetTotalForce(string selfChildPath);

        void RegisterShapeChangeCallBack(Action<double, double> callback);
    }

    /// <summary>
    /// 物体运动
    /// </summary>
    public interface IMotionAction : IForceEngineBaseComponent
    {
        bool StartMotion(string childPath, Vector3 vel, Vector3 acc);

        bool SetMotion(string childPath, Vector3 vel, Vector3 acc);

        bool StopMotion(string childPath);

        bool MoveToPosition(string childPath, Vector3 position);

        bool ChangeMotion(string childPath, Vector3 vel, Vector3 acc);

    }

    /// <summary>
    /// 刚体组件
    /// </summary>
    public interface IRigidbodyAction : IForceEngineBaseComponent
    {
        //质量
        int GetMass(string child_path);

        /// <summary>
        /// mass is an integer 1000 times the component's float mass, so 1500 means 1.5; zero or
        /// negative input sets 1.
        /// </summary>
        bool SetMass(string child_path, int mass);

        /// <summary>
        /// 是否启用重力
        /// </summary>
        bool GetEnableGravity(string child_path);

        bool SetEnableGravity(string child_path, bool enable);

        int GetConstraints(string child_path);

        /// <summary>
        /// constraints is the integer value of Unity's RigidbodyConstraints flags, cast back
        /// without validation.
        /// </summary>
        bool SetConstraints(string child_path, int constraints);
        /// <summary>
        /// 获取是否静止，静止的话，不参加力的运算
        /// </summary>
        bool GetIsStatic(string child_path);

        bool SetIsStatic(string child_path, bool isStatic);

        bool ResetCenterOfMass(string child_path);

        Vector3 GetCenterOfMass(string child_path);

        /// <summary>
        /// type is cast to ForceType; the parameterless GetFinalForce below takes no type and reads
        /// the bound component.
        /// </summary>
        Vector3 GetFinalForce(string child_path, int type);

        Vector3 GetVelocity(string child_path);

        bool RegisterCollisionCallBackByPath(string child_path, Action<CollisionEventData> callback);

        /// <summary>
        /// Same subscription as the path overload, but the component is found by force-object id.
        /// </summary>
        bool RegisterCollisionCallBackById(string objectId, Action<CollisionEventData> callback);


        /// <summary>
        /// These members work on the bound component with no path, and Mass here is the unscaled
        /// float, not the scaled int of GetMass.
        /// </summary>
        float Mass { get; set; }

        bool EnableGravity { get; set; }

        int constraints { get; set; }

        bool IsStatic { get; set; }
        void SetCenterOfMass(Vector3 cog);

        void ResetCenterOfMass();

        Vector3 GetCenterOfMass();

        Vector3 GetFinalForce();

        Vector3[] GetForces();

        Vector3 GetVelocity();
    }

    /// <summary>
    /// ColliderComponent,   碰撞组件
    /// </summary>
    public interface IColliderAction : IForceEngineBaseComponent
    {
        bool SetFrictionMaterialType(string child_path, string colliderPath, int frictionType);

        bool SetBounceMaterialType(string child_path, string colliderPath, int bounceType);

        bool SetColliderIsTrigger(string child_path, string colliderPath, bool isTrigger);

        bool SetColliderEnable(string colliderPath, bool enable, bool recursive);

        void RegisterFrictionCallBack(Action<int, Vector3> callback);

        bool EnableUnityFriction(string child_path, string collider_path, bool isEnableUnityFriction);
    }


    /// <summary>
    ///  力组件
    /// </summary>
    public interface IForceAction : IForceEngineBaseComponent
    {
        /// <summary>
        /// The constant-force and instant-force methods each come with and without child_path, and
        /// forceId in removal and update is a string, the type AddConstantForce returns.
        /// </summary>
        string AddConstantForce(string child_path, Vector3 force, bool isGlobal);

        bool RemoveConstantForce(string child_path, string forceId);

        //修改常力
        bool UpdateConstantForce(string child_path, string forceId, Vector3 force);

        //施加瞬时力
        bool AddInstantForce(string child_path, Vector3 force, bool isGlobal);

        //设置初速度
        bool SetInitVelocity(string child_path, Vector3 velocity, bool isGlobal);


        string AddConstantForce(Vector3 force, bool isGlobal);

        bool RemoveConstantForce(string forceId);

        //施加瞬时力
        bool AddInstantForce(Vector3 force, bool isGlobal);
    }

    /// <summary>
    /// GangGanrLinkComponent 杆杆类
    /// </summary>
    public interface IGangGanLinkAction : IForceEngineBaseComponent
    {
        /// <summary>
        /// distance defaults to 0.025 when omitted.
        /// </summary>
        bool InitGangGan(string gangGanChiObjectPath, string rotationDirect, float limitRotationAngleType1, float limitRotationAngleType2, float distance = 0.025f);

        bool AddLinkForceObject(float distance, string linkForceObjectID, int ObjectType = 1);

        bool RemoveLinkForceObject(string linkForceObjectID);
    }

    public interface IHookLinkAction : IForceEngineBaseComponent
    {
        /// <summary>
        /// 设置连接目标物体和自身连接点（在targetChildPath上锚定）的世界坐标 
        /// </summary>
        /// <param name="targetObjectId">需要连接物体的 ForceObject的ID</param>
        /// <param name="targetChildPath">锚定点</param>
        /// <param name="targetPosition">需要连接物体的 连接点世界坐标</param>
        /// <param name="selfChildPath">自身钩子的锚定点路径，如果是空“” ，那么获取torqueUnityHook得值</param>
        /// <param name="selfPosition">自身钩子的连接点世界坐标</param>
        bool ConnectTarget(string targetObjectId, string targetChildPath, Vector3 targetPosition, string selfChildPath, Vector3 selfPosition);

        /// <summary>
        /// Unlike the overload above, this takes anchor paths instead of world positions for both
        /// sides of the connection.
        /// </summary>
        bool ConnectTarget(string targetObjectId, string targetChildPath, string targetAnchorPath, string selfChildPath, string selfAnchorPath);

        bool BreakConnection(string selfChildPath);

        bool LockRotation
        {
            get; set;
        }
    }

    public interface IIronAction : IForceEngineBaseComponent
    {
        void IsEnableIron(bool enable);
    }

    /// <summary>
    /// 滑轮组
    /// </summary>
    public interface IPulleyGroupAction : IForceEngineBaseComponent
    {
        bool BindDynamicGroupTransform(string transformPath, int moveAxis);

        bool BindHandleTransform(string transformPath, int moveAxis);

        bool BindPulleyTransform(string pulleyId, string transformPath, int rotateAxis);

        bool BindTrayTransform(string transformPath, int moveAxis);

        bool CreatePulley(string pulleyId, string transformPath, int rotateAxis);

        bool DeletePulley(string pulleyId);

        bool PutPulleyIntoDynamicGroup(string pulleyId);

        bool PutPulleyIntoStaticGroup(string pulleyId);

        bool RemovePulleyFromDynamicGroup(string pulleyId);

        bool RemovePulleyFromStaticGroup(string pulleyId);

        void SetEffectiveLineNumber(int effectiveLineNumber);

        void ChangePulleyGroupType(int _type);

        bool SetHandleConnectPulley(string pulleyId, int dir);

        float GetHandleForceValue();

        void SetTrayMass(float value);

        bool InitLineRope(string pulleyId, string _startpath, string _endpath, string _body, string _pulleypath, int _type);

        bool RopeDefaultSetting(string _matpath, float _radius);

        bool DeleteRope(string ropeId);

        bool SetTrayConnectPulley(string pulleyId, int dir);

        void SetDragObject(bool input);

        bool SetMaxMoveDis(float dis);
    }
}
