// The command ids for files without `using ProtoCode`: the same constants as ProtoCode.ProtocolCommand.
public class ProtocolCommand : ProtoCode.ProtocolCommand {
}
