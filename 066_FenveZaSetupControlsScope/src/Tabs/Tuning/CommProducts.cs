namespace FenveZa.Setup.Controls.Scope.Tabs.Tuning
{
  /// <summary>
  /// The SP9 option modules that the tuning tab warns about (position loop control over EtherCAT is not
  /// chosen by the AMC). Their product ids are given nowhere in the tree: chosen as -1, like the other
  /// unknown ids in <see cref="FenveZa.Devices.Products"/>, so no classifier matches them.
  /// </summary>
  public static class CommProducts
  {
    public const int SP9_WarpDrive = -1;
    public const int SP9_FireWire = -1;
  }
}
