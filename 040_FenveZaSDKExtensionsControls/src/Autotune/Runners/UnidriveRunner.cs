/*
 * Runs a drive autotune by writing drive parameters through revertible wrappers. Initialize builds
 * the wrappers. ActivateAutotune records the current values, moves the reference selector off
 * keypad, turns off hand-off/auto mode and writes a disabled control word. StartAutotune then
 * writes the enabled word for the configured direction. DeactivateAutotune and FinishAutotune both
 * call RestoreOriginalValues to undo those writes. Every control word write is followed by setting
 * the enable parameter to 2.
 */
using System;
using FenveZa.Connect.Extensions;
using FenveZa.SDK.Extensions.Controls.Autotune.Configuration;
using FenveZa.SDK.Extensions.Controls.Autotune.Enums;
using FenveZa.SDK.Extensions.Controls.Autotune.Parameters;
using FenveZa.SDK.Extensions.Controls.Autotune.Types;
using FenveZa.Parameters.Values;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Runners
{
   internal class UnidriveRunner : AutotuneRunner
   {
      private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

      /// <summary>
      /// Wrappers are created in Initialize, so the other overrides rely on Initialize having run
      /// first.
      /// </summary>
      private RevertibleParameter _referenceSelectorParameter;
      private RevertibleParameter _handOffAutoOperatingModeParameter;
      private RevertibleParameter _controlWordParameter;
      private RevertibleParameter _controlWordEnableParameter;

      /// <summary>
      /// Disabled values are written on activation and Enabled values on start, with the configured
      /// direction choosing Forward or Reverse.
      /// </summary>
      private enum ControlWord
      {
         None = 0,
         DisabledReverse = 0xC8,
         EnabledReverse = 0xC9,
         DisabledForward = 0xC2,
         EnabledForward = 0xC3
      }

      public UnidriveRunner(IConnectViewHost3 connectViewHost, IConfiguration configuration) : base(connectViewHost, configuration)
      {
      }

      internal override void Initialize()
      {
         base.Initialize();
         _referenceSelectorParameter = new RevertibleParameter("ReferenceSelector", ConnectViewHost);
         _handOffAutoOperatingModeParameter = new RevertibleParameter("HandOffAutoOperatingMode", ConnectViewHost);
         _controlWordEnableParameter = new RevertibleParameter("ControlOverrideEnable", ConnectViewHost);
         _controlWordParameter = new RevertibleParameter("ControlWordOverride", ConnectViewHost);

         if (_controlWordEnableParameter == null || _controlWordParameter == null)
         {
            _controlWordEnableParameter = new RevertibleParameter("ControlWordEnable", ConnectViewHost);
            _controlWordParameter = new RevertibleParameter("ControlWord", ConnectViewHost);
         }
      }

      internal override void ActivateAutotune()
      {
         base.ActivateAutotune();

         Logger.Debug("Saving original values of control word and control word enable");
         // Refreshing before any write records the values that RestoreOriginalValues later returns
         // to through Undo.
         _controlWordParameter.Refresh();
         _controlWordEnableParameter.Refresh();

         EnsureReferenceSelectorNotKeypad();

         if (_handOffAutoOperatingModeParameter != null)
         {
            Logger.Debug("Disabling HandOffAutoOperatingMode to prevent the keypad from being required to start the autotuning.");
            // Refreshed just before the write, so Undo can restore the mode that was in place.
            _handOffAutoOperatingModeParameter.Refresh();
            _handOffAutoOperatingModeParameter.Parameter.SetValue(false);
         }

         // A rotating type with Direction.Reverse gives DisabledReverse, while a forward direction
         // or a non-rotating type keeps DisabledForward.
         var controlWord = ControlWord.DisabledForward;

         if (Configuration.Type is IRotatingAutotuneType type && type.Direction == Direction.Reverse)
         {
            controlWord = ControlWord.DisabledReverse;
         }

         UpdateControlWord(controlWord);
      }

      internal override void DeactivateAutotune()
      {
         base.DeactivateAutotune();

         RestoreOriginalValues();
      }

      internal override void StartAutotune()
      {
         base.StartAutotune();

         var controlWord = ControlWord.EnabledForward;

         // Uses the same direction rule as activation, so the enabled word matches the disabled
         // word written earlier.
         if (Configuration.Type is IRotatingAutotuneType type && type.Direction == Direction.Reverse)
         {
            controlWord = ControlWord.EnabledReverse;
         }

         UpdateControlWord(controlWord);
      }

      internal override void FinishAutotune()
      {
         base.FinishAutotune();

         RestoreOriginalValues();
      }

      /// <summary>
      /// Undoes all four wrappers, with the reference selector first and the control word last, and
      /// is shared by deactivation and finish.
      /// </summary>
      private void RestoreOriginalValues()
      {
         _referenceSelectorParameter.Undo();
         _handOffAutoOperatingModeParameter.Undo();
         _controlWordEnableParameter.Undo();
         _controlWordParameter.Undo();
      }

      private void EnsureReferenceSelectorNotKeypad()
      {
         // Compares the current selector value with 4, which the log treats as keypad. Only in
         // that case is the value refreshed and 6 written, so Undo later puts the keypad value
         // back.
         if (_referenceSelectorParameter != null &&
             _referenceSelectorParameter.Parameter.GetValue() == (PValue)new decimal(4))
         {
            Logger.Debug("Temporarily removing keypad control mode");

            _referenceSelectorParameter.Refresh();
            _referenceSelectorParameter.Parameter.SetValue(new decimal(6));
         }
      }

      private void UpdateControlWord(ControlWord controlWord)
      {
         // The cast gives the enum's integer value, and "X" logs it in hex, so EnabledForward logs
         // as C3.
         var word = (int)controlWord;

         Logger.Debug("Updating control word to {0} ({1})", word.ToString("X"), controlWord);
         _controlWordParameter.Parameter.SetValue(new PValue(word));
         // The enable parameter is written after the control word on every update.
         UpdateControlWordEnable();
      }

      private void UpdateControlWordEnable()
      {
         if (_controlWordEnableParameter != null)
         {
            Logger.Debug("Updating '" + _controlWordEnableParameter.Parameter.Name + "' to 2");
            _controlWordEnableParameter.Parameter.SetValue(new decimal(2));
         }
      }
   }
}
