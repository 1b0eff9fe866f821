// Stand-in for Photon PUN's PunRPC attribute and PhotonTargets: marks methods callable by RPC, and who an RPC goes to.
using System;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute {
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }
