using System;
using System.Reflection;
using System.Reflection.Emit;

namespace FenveZa.ActivityShell.Contracts.Commands
{
    /// <summary>
    /// A helper class for generating a delegate with IL.
    /// </summary>
    public static class EventHandlerGenerator
    {
        /// <summary>
        /// Create an executable delegate matching the signature of the supplied eventHandlerType
        /// </summary>
        /// <param name="eventHandlerType">A handler that matches the system you want to attach to</param>
        /// <param name="methodToInvoke">The method to call, normally this should be the ExecuteDelegate method signature already declared </param>
        /// <param name="methodInvoker">The class to call the method on.</param>
        /// <returns>A handler that can be attached to the object </returns>
        public static Delegate CreateDelegate(Type eventHandlerType,MethodInfo methodToInvoke,object methodInvoker)
        {
            // Delegate types expose their signature through Invoke, so its parameters define the
            // shape of the generated method.
            MethodInfo eventHandlerMethodSignature = eventHandlerType.GetMethod("Invoke");

            // Only void handlers are supported, because the generated body returns nothing to the
            // event source.
            if(eventHandlerMethodSignature.ReturnParameter.ParameterType != typeof(void))
            {
                throw new ApplicationException("Delegate has a return type. This only supprts event handlers that are void");
            }

            ParameterInfo[] eventParameters = eventHandlerMethodSignature.GetParameters();
            // Slot 0 is the invoker's type because CreateDelegate below binds the first parameter
            // to methodInvoker.
            Type[] delegateParamters = new Type[eventParameters.Length + 1];
            delegateParamters[0] = methodInvoker.GetType();
            for(int i = 0; i< eventParameters.Length; i++)
            {
                delegateParamters[i + 1] = eventParameters[i].ParameterType;
            }

            var dynamicMethod = new DynamicMethod("", null, delegateParamters, typeof(EventHandlerGenerator));
            ILGenerator generator = dynamicMethod.GetILGenerator();
            var objectArrayLocalVariable = generator.DeclareLocal(typeof(object[]));

            // One slot per event argument plus slot 0, which stays null; e.g. (sender, e) gives
            // length 3 with sender at [1] and e at [2].
            generator.Emit(OpCodes.Ldc_I4, eventParameters.Length + 1);
            generator.Emit(OpCodes.Newarr, typeof(object));
            generator.Emit(OpCodes.Stloc, objectArrayLocalVariable);

            for(int i = 1; i < eventParameters.Length + 1; i++)
            {
                generator.Emit(OpCodes.Ldloc, objectArrayLocalVariable);
                generator.Emit(OpCodes.Ldc_I4, i);
                generator.Emit(OpCodes.Ldarg, i);
                generator.Emit(OpCodes.Stelem_Ref);
            }

            // The array is pushed before the invoker, so methodToInvoke receives them in that
            // order.
            generator.Emit(OpCodes.Ldloc, objectArrayLocalVariable);
            generator.Emit(OpCodes.Ldarg_0);
            generator.EmitCall(OpCodes.Call,methodToInvoke, null);
            // Pop needs a value on the stack, so methodToInvoke must return something; the result
            // is discarded.
            generator.Emit(OpCodes.Pop);
            generator.Emit(OpCodes.Ret);

            return dynamicMethod.CreateDelegate(eventHandlerType, methodInvoker);
        }
    }

}
