namespace FenveZa.Setup.Controls.MotorAndFeedback.Events
{
    /// <summary>
    /// Delegate for the adding-entity-to-database event handler.
    /// </summary>
    public delegate void AddingEntityToDatabaseHandler(object sender, AddingEntityToDatabaseEventArgs args);
}
