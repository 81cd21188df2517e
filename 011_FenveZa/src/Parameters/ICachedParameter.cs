using FenveZa.Parameters.Values;

namespace FenveZa.Parameters
{
    /// <summary>
    /// Represents a parameter whose value can be persisted to a drive but has
    /// not yet been.
    /// </summary>
    /// <remarks>
    /// It should not be the responsibility of the calling client to create
    /// the ICachedParameter copies and manage their state in order to
    /// synchronise the underlying device.
    /// This interface should be encapsulated and hidden from the calling
    /// client entirely.
    /// HOWEVER: This is still too complicated to expect calling clients to
    /// correctly manage synchronisation of a very commonly used thing, the
    /// set of parameter values is often modified using one tool on a
    /// drive and uploaded to another using another tool.
    /// Currently the calling client could copy all the new values into a set
    /// of ICachedParameters, and the library would be able to do the syncing
    /// of only the differences, and that would be better than what currently
    /// happens, which is to upload every parameter every time.
    /// However it would be even better if the calling client could wrap up the
    /// parameters up two different ways - either as IParameters or
    /// ICachedParameters, and let the library decide what to do with them, ie
    /// upload or store for later.
    /// </remarks>
    public interface ICachedParameter : IParameter
    {
        /// <summary>
        /// The <see cref="IParameter.Value"/> of the parameter prior to any
        /// modification an application or session.
        /// </summary>
        PValue OriginalValue { get; }

        /// <summary>
        /// Enables a cached parameter object's value to be committed to its
        /// management devices.
        /// </summary>
        FenveZa.Parameters.Values.ValueStatus Commit();

        /// <summary>
        /// Enables a cached parameter object's value to be committed to its
        /// management devices.
        /// </summary>
        FenveZa.Parameters.Values.ValueStatus Commit(bool force);

        /// <summary>
        /// Re-reads the parameter value on the device and reloads the parameter
        /// object.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Resets the parameter's value to its <see cref="OriginalValue"/>.
        /// </summary>
        void Undo();
    }
}
