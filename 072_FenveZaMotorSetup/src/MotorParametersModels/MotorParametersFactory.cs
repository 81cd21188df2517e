/*
 * Picks the parameter-model subclass that matches a motor type. One overload takes a motor, builds
 * the model for the motor's type and fills the parameter groups from that motor straight away. The
 * other takes only a type and returns a model with no groups yet, leaving PopulateParametersList
 * to the caller.
 */
using System;
using FenveZa.Devices;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;
using FenveZa.MotorSetup.MotorParameterMacros;
using FenveZa.Parameters;

namespace FenveZa.MotorSetup.MotorParametersModels
{
    public static class MotorParametersFactory
    {
        public static MotorParametersModel GetMotorParametersModel(IDevice device, IDeviceParameterAccessor parameterSource, IMotor motor, MotorParameterMacrosBase parameterMacros)
        {
            // A null motor gives a null type and so a NullMotorParameters. PopulateParametersList
            // is still called on that model, with null.
            var motorParametersModel = GetMotorParametersModelImp(device, parameterSource, motor?.Type, parameterMacros);
            motorParametersModel.PopulateParametersList(motor);
            return motorParametersModel;
        }

        public static MotorParametersModel GetMotorParametersModel(IDevice device, IDeviceParameterAccessor parameterSource, MechanicalDeviceType? motorType, MotorParameterMacrosBase parameterMacros)
        {
            // The model comes back with empty GroupedParameters until PopulateParametersList is
            // called.
            return GetMotorParametersModelImp(device, parameterSource, motorType, parameterMacros);
        }

        private static MotorParametersModel GetMotorParametersModelImp(IDevice device, IDeviceParameterAccessor parameterSource, MechanicalDeviceType? motorType, MotorParameterMacrosBase parameterMacros)
        {
            // A null type, and any type without a case below, falls through to
            // NullMotorParameters, so the result is never null.
            if (motorType != null)
            {
                switch (motorType)
                {
                    case MechanicalDeviceType.AsynchronousMotors:
                        return new AsynchronousMotorParameters(device, parameterSource, parameterMacros);
                    case MechanicalDeviceType.ElevatorMotorsNA:
                        return new ElevatorNAMotorParameters(device, parameterSource, parameterMacros);
                    case MechanicalDeviceType.ElevatorMotors:
                        return new ElevatorMotorParameters(device, parameterSource, parameterMacros);
                    case MechanicalDeviceType.PMProcessMotors:
                        return new RpmMotorParameters(device, parameterSource, parameterMacros);
                    case MechanicalDeviceType.HybridProcessMotors:
                        return new HybridMotorParameters(device, parameterSource, parameterMacros);
                    case MechanicalDeviceType.PMServoMotors:
                        return new ServoMotorParameters(device, parameterSource, parameterMacros);
                    default:
                        break;
                }
            }

            return new NullMotorParameters();
        }
    }
}
