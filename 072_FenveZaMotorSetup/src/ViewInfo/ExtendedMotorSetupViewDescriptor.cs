/*
 * Describes the motor setup view to the host: its identifier, labels, icon, place in the Drive
 * category, header style and the view model type to create. The host calls
 * IsViewApplicableForDevice to decide whether the view is offered for a device configuration. That
 * check works purely on classifier codes: a set of accepted codes, minus a short exclusion list
 * and the codes IsLanterixDrive recognises. The other members are fixed values set at
 * construction.
 */
using System;
using System.Collections.Generic;
using FenveZa.Common.Utils;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.MotorSetup.ViewModels;

namespace FenveZa.MotorSetup.ViewInfo
{
    // ReSharper disable once UnusedMember.Global
    class ExtendedMotorSetupViewDescriptor : IConnectViewDescriptor
    {
        /// <summary>
        /// A null configuration is never applicable. Otherwise the classifier must match 0, 256 or
        /// 768, and must match neither 266, 267 nor any code in IsLanterixDrive.
        /// </summary>
        public bool IsViewApplicableForDevice(IDeviceConfiguration deviceConfig)
        {
            if (deviceConfig == null)
                return false;
            // The && short-circuits, so the exclusion tests, including the IsLanterixDrive call,
            // run only after one of the three accepted codes has matched.
            if ((deviceConfig.Classifier.IsOneOf(0) || deviceConfig.Classifier.IsOneOf(256) || deviceConfig.Classifier.IsOneOf(768)) && (!deviceConfig.Classifier.IsOneOf(267) && !deviceConfig.Classifier.IsOneOf(266) && !IsLanterixDrive(deviceConfig.Classifier)))
                return true;
            return false;
        }

        /// <summary>
        /// Classifier 7 and every code from 50 to 68 count as a LANTERIX drive here.
        /// </summary>
        private bool IsLanterixDrive(IClassifier classifier)
        {
            // Each code is tested with a separate IsOneOf call, joined by ||, so evaluation stops
            // at the first match.
            return
                classifier.IsOneOf(7) ||
                classifier.IsOneOf(50) ||
                classifier.IsOneOf(51) ||
                classifier.IsOneOf(52) ||
                classifier.IsOneOf(53) ||
                classifier.IsOneOf(54) ||
                classifier.IsOneOf(55) ||
                classifier.IsOneOf(56) ||
                classifier.IsOneOf(57) ||
                classifier.IsOneOf(58) ||
                classifier.IsOneOf(59) ||
                classifier.IsOneOf(60) ||
                classifier.IsOneOf(61) ||
                classifier.IsOneOf(62) ||
                classifier.IsOneOf(63) ||
                classifier.IsOneOf(64) ||
                classifier.IsOneOf(65) ||
                classifier.IsOneOf(66) ||
                classifier.IsOneOf(67) ||
                classifier.IsOneOf(68);
        }

        public string Identifier { get; } = "view-motor-setup";
        public string Title { get; } = "Motor";
        /// <summary>
        /// The tooltip reuses Description, so changing Description changes both texts.
        /// </summary>
        public string Tooltip => Description;
        public string Description { get; } = "Motor setup";
        public Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("/Images/MotorSetupViewIcon.png");
        public ConnectViewCategory ViewCategory { get; } = ConnectViewCategory.Drive;
        // We want this inserted at the end of the Drive Category
        public int CategoryIndex { get; } = 10000;

        public int[] SupportedDevices { get; }
        public IEnumerable<string> CompatibleModes { get; } = null;
        public ViewDataMode DataMode { get; } = ViewDataMode.DeviceIndependent;
        public ViewHeaderStyle HeaderStyle { get; } = ViewHeaderStyle.Filmstrip;
        /// <summary>
        /// The host gets the view model type here, not a view type, and creates the instance
        /// itself.
        /// </summary>
        public Type TheView => typeof(ExtendedMotorSetupViewModel);
    }
}
