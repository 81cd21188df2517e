/*
 * Holds motor, brake and feedback database entries in one list and exposes typed views over it.
 * Each view filters the list by interface, copies the matches into a new list and wraps it
 * read-only. Each access is therefore a fresh snapshot, and entries added later never show up in a
 * result obtained earlier. Entries are appended through the explicitly implemented modifier
 * interface.
 */
using FenveZa.ExtendedMotorDatabase.Models;
using FenveZa.ExtendedMotorDatabase.Models.Brakes;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.ExtendedMotorDatabase.Models.Feedback;
using FenveZa.ExtendedMotorDatabase.Models.Motors;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Mechanical.Brakes;
using FenveZa.Mechanical.Feedback;
using FenveZa.Mechanical.Motors;

namespace FenveZa.ExtendedMotorDatabase
{
    public class ExtendedMotorDatabaseEntries : List<IDatabaseEntry>, IExtendedMotorDatabaseEntriesModifier, IExtendedMotorDatabaseEntries
    {
        #region Constructors

        public ExtendedMotorDatabaseEntries()
        {
        }

        /// <summary>
        /// Copies the given entries into the list in their enumeration order.
        /// </summary>
        public ExtendedMotorDatabaseEntries(IEnumerable<IDatabaseEntry> entries)
            : base(entries)
        {
        }

        #endregion Constructors

        #region IExtendedMotorDatabaseEntries

        /// <summary>
        /// Every access rescans the whole list, so store the result in a local when reading it
        /// repeatedly in a loop.
        /// </summary>
        public IEnumerable<IMotor> AllMotors => this.OfType<IMotor>().ToList().AsReadOnly();
        public IEnumerable<IPermanentMagnetServoMotor> PermanentMagnetServoMotors => this.OfType<IPermanentMagnetServoMotor>().ToList().AsReadOnly();
        public IEnumerable<IPermanentMagnetProcessMotor> PermanentMagnetProcessMotors => this.OfType<IPermanentMagnetProcessMotor>().ToList().AsReadOnly();
        public IEnumerable<IHybridProcessMotor> HybridProcessMotors => this.OfType<IHybridProcessMotor>().ToList().AsReadOnly();
        public IEnumerable<IElevatorNAMotor> ElevatorNAMotors => this.OfType<IElevatorNAMotor>().ToList().AsReadOnly();
        /// <summary>
        /// Except drops entries that also implement IElevatorNAMotor, so those appear only under
        /// ElevatorNAMotors. Except also returns distinct elements, so an instance added twice
        /// appears once here but twice in the other views.
        /// </summary>
        public IEnumerable<IElevatorMotor> ElevatorMotors => this.OfType<IElevatorMotor>().Except(this.OfType<IElevatorNAMotor>()).ToList().AsReadOnly();
        public IEnumerable<IAsynchronousMotor> AsynchronousMotors => this.OfType<IAsynchronousMotor>().ToList().AsReadOnly();


        public IEnumerable<IMotorBrake> AllBrakes => this.OfType<IMotorBrake>().ToList().AsReadOnly();
        public IEnumerable<IHoldingMotorBrake> HoldingBrakes => this.OfType<IHoldingMotorBrake>().ToList().AsReadOnly();

        public IEnumerable<IMotorFeedback> AllFeedback => this.OfType<IMotorFeedback>().ToList().AsReadOnly();
        public IEnumerable<IEncoderMotorFeedback> EncoderFeedbackDevices => this.OfType<IEncoderMotorFeedback>().ToList().AsReadOnly();

        #endregion IExtendedMotorDatabaseEntries

        #region IExtendedMotorDatabaseEntriesModifier
        void IExtendedMotorDatabaseEntriesModifier.AddRange(IEnumerable<IDatabaseEntry> entries)
        {
            // Appends after the existing entries, and a null sequence throws rather than adding
            // nothing.
            base.AddRange(entries);
        }

        #endregion IExtendedMotorDatabaseEntriesModifier
    }
}
