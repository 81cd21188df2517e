/*
 * Builds the ordered list of draft movements that sketch an elevator travel profile. Optional
 * optimiser steps come before the main run and optional creep steps come after it. Build runs four
 * steps in a fixed order: it adds each movement with a fixed offset, makes the rising and falling
 * heights cancel, chains the offsets into lines, then scales each line by the overall draft size.
 * Each step reads what the step before it wrote, so the order cannot change. DraftMovements
 * exposes the live list, which stays empty until Build runs.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Drafts
{
    internal class DraftMovementsBuilder
    {
        internal DraftMovementsBuilder(ParameterValues.ControlMode controlMode, bool hasOptimiser)
        {
            _hasCreep = controlMode == ParameterValues.ControlMode.CreepToFloor;
            _hasOptimiser = hasOptimiser;
            _draftMovements = new List<DraftMovement>();
        }


        public List<DraftMovement> DraftMovements { get { return _draftMovements; } }


        public void Build()
        {
            Logger.Info("Building draft movements for Creep={0} and Optimiser={1}", _hasCreep, _hasOptimiser);
            AddDraftMovements();
            EqualiseVerticalOffsets();
            DefineDraftLines();
            DefineFractionalLines();
            Logger.Info("Built draft movements");
        }


        /// <summary>
        /// Offsets are (width, height) steps. The main run always rises 180 in total and falls 180.
        /// The optimiser adds 23 of rise and creep adds 45 of fall, and EqualiseVerticalOffsets
        /// later absorbs that difference.
        /// </summary>
        private void AddDraftMovements()
        {
            Logger.Debug("Adding draft movements");
            if (_hasOptimiser)
            {
                AddDraftMovement(30, 7, Movements.MovementType.OptJerk1);
                AddDraftMovement(12, 9, Movements.MovementType.OptAccel);
                AddDraftMovement(30, 7, Movements.MovementType.OptJerk2);
                AddDraftMovement(150, 0, Movements.MovementType.OptSpeed);
            }
            AddDraftMovement(60, 30, Movements.MovementType.MainJerk1);
            AddDraftMovement(120, 120, Movements.MovementType.MainAccel);
            AddDraftMovement(60, 30, Movements.MovementType.MainJerk2);
            AddDraftMovement(90, 0, Movements.MovementType.OperatingSpeed);
            AddDraftMovement(60, -30, Movements.MovementType.MainJerk3);
            AddDraftMovement(120, -120, Movements.MovementType.MainDecel);
            AddDraftMovement(60, -30, Movements.MovementType.MainJerk4);
            if (_hasCreep)
            {
                AddDraftMovement(90, 0, Movements.MovementType.CreepSpeed);
                AddDraftMovement(45, -15, Movements.MovementType.CreepJerk1);
                AddDraftMovement(15, -15, Movements.MovementType.CreepDecel);
                AddDraftMovement(45, -15, Movements.MovementType.CreepJerk2);
            }
            Logger.Debug("Added {0} draft movements", _draftMovements.Count);
        }


        private void AddDraftMovement(double offsetX, double offsetY, Movements.MovementType movementType)
        {
            var offset = new Vector(offsetX, offsetY);
            Logger.Debug("Adding draft movement {0} with offset {1}", movementType, offset);
            var draftMovement = new DraftMovement(movementType, offset);
            _draftMovements.Add(draftMovement);
        }


        /// <summary>
        /// Sums the rising and falling heights and takes any nonzero total out of MainDecel,
        /// scaling its width by the same ratio so its slope is kept. With creep only, wrongness is
        /// 180 - 225 = -45, so MainDecel goes from (120, -120) to (75, -75). With the optimiser
        /// only, 23 gives (143, -143). With both, -22 gives (98, -98).
        /// </summary>
        private void EqualiseVerticalOffsets()
        {
            var sumPositiveY = _draftMovements.Where(s => s.Offset.Y > 0).Sum(s2 => s2.Offset.Y);
            var sumNegativeY = _draftMovements.Where(s => s.Offset.Y < 0).Sum(s2 => s2.Offset.Y);
            var wrongness = sumPositiveY + sumNegativeY;
            // The sums are doubles, so a small tolerance stands in for an exact zero test.
            if (Math.Abs(wrongness) < 0.001)
            {
                Logger.Debug("The original vertical offsets were already equalised");
                return;
            }
            Logger.Debug("Equalising vertical offsets of draft movements for difference of {0}", wrongness);
            // Adjust the main decel because it's a simple straight line
            var mainDecel = _draftMovements.FirstOrDefault(s => s.MovementType.Equals(Movements.MovementType.MainDecel));
            if (mainDecel == null)
                return;
            var offset = mainDecel.Offset;
            var newYOffset = offset.Y - wrongness;
            var ratio = newYOffset / offset.Y;
            var newXOffset = offset.X * ratio;
            Logger.Debug("Changing vertical offset of {0} from {1} to {2}", mainDecel.MovementType, offset.Y, newYOffset);
            mainDecel.Offset = new Vector(newXOffset, newYOffset);
        }


        /// <summary>
        /// One running line is moved by each movement's offset in list order and then stored on
        /// that movement, so each draft line depends on all the earlier offsets.
        /// </summary>
        private void DefineDraftLines()
        {
            Logger.Debug("Defining draft lines");
            var result = new SegmentLine();
            foreach (var s in _draftMovements)
            {
                result.Offset(s.Offset);
                Logger.Debug("Draft line for {0} is {1}", s.MovementType, result);
                s.DraftLine = result;
            }
        }


        private void DefineFractionalLines()
        {
            // Every offset added here has a positive width, so the last movement's end point is
            // the rightmost. The height maximum has to be searched for because the profile falls
            // back after its peak.
            var xMax = _draftMovements.Last().DraftLine.Point2.X;
            var yMax = _draftMovements.Max(s => s.DraftLine.Point2.Y);
            Logger.Debug("Defining fractional lines using maximum coordinates: X={0}, Y={1}", xMax, yMax);
            var finalYCoord = _draftMovements.Last().DraftLine.Point2.Y;
            // A nonzero final height means the rise and fall did not cancel. It is only logged,
            // and scaling still goes ahead.
            if (Math.Abs(finalYCoord) >= 0.001)
            {
                Logger.Warn("Final draft Y-coordinate in {0} is not zero: {1}", ToString(), finalYCoord);
            }
            var draftSize = new Size(xMax, yMax);
            foreach (var s in _draftMovements)
            {
                s.DefineFractionalLine(draftSize);
                Logger.Debug("Defined fractional line for {0} as {1}", s.MovementType, s.FractionalLine);
            }
            Logger.Debug("Defined fractional lines");
        }


        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// _hasCreep is true only for the CreepToFloor control mode.
        /// </summary>
        private readonly bool _hasCreep;
        private readonly bool _hasOptimiser;
        /// <summary>
        /// Created once in the constructor and filled by Build.
        /// </summary>
        private readonly List<DraftMovement> _draftMovements;
    }
}
