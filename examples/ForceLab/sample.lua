-- A cart with a spring to a hook child, pulled up by a constant force.
import('Stubs', 'UnityEngine')
import('Stubs', 'AgentSystem')
import('AgentSystemExtension', 'AgentSystemExtension')

local cart = GameObject('cart')
local hook = GameObject('hook')
hook.transform.parent = cart.transform
hook.transform.position = Vector3(0.15, 0, 0)
local agent = AgentSystem.singleton.manager:AddAgent(1001, cart)
agent.insTable = { name = 'cart' }

local engine = AgentComponent_ForceEngine()
engine.Owner = agent
local cartId = engine:AddForceObject(1001, '', 2000, false)
local hookId = engine:AddForceObject(1001, 'hook', 100, false)
print('force objects', cartId, hookId)

local body = AgentComponent_Rigidbody()
body.Owner = agent
body:BindForceObject(cartId)
print('mass in grams', body:GetMass(''))

local force = AgentComponent_Force()
force.Owner = agent
force:BindForceObject(cartId)
force:AddConstantForce('', Vector3(0, 10, 0), true)
print('final force y', body:GetFinalForce('', 65535).y)

local spring = AgentComponent_SpringLink()
spring.Owner = agent
spring:BindForceObject(cartId)
spring:RegisterShapeChangeCallBack(function(self, change, springForce)
    print(self.name .. ' spring changed', change, springForce)
end)
spring:SetNaturalLength('', 0.1, 0.2, 0.05, 50)
spring:ConnectTarget('', 'hook')
print('spring force', spring:GetShapeChangeForce(''))
