using FenveZa.Devices;

namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// Product lines a Connect view's descriptor names in its SupportedDevices (the encoder comms tool, 025).
    /// Their ids are given nowhere; as with <see cref="Products"/>, those not of this suite are -1, which no
    /// classifier matches, and the Unidrive is the GT8 family.
    /// </summary>
    public enum ConnectDevices
    {
        Unidrive = Products.Unidrive,
        Commander = Products.Commander,
        Powerdrive = -1,
        Volt_IP = -1,
        Volt_MP = -1,
        Volt_LP = -1,
        Affinity_IP = -1,
        Affinity_MP = -1,
        Affinity_LP = -1,
        Mentor_MP = Products.Mentor_MP,
        Mentor_LP = -1,
        Mentor_MC = -1,
        Epsilon_MP = -1,
        Epsilon_LP = -1,
        Quasar_IP = -1,
        Quasar_MP = -1,
        Quasar_LP = -1
    }
}
