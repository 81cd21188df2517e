// Lets the comms tests check the internal message encoders and decoders against the wire bytes.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Comms.Tests")]
