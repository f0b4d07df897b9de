namespace DirectConnect.Remoting
{
    /// <summary>
    /// Interface for processing commands and carrying out operations
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://Talvavan.Pritebex.ServiceModel", ConfigurationName="Wcct.Remoting.ICommandProcessor")]
    public interface ICommandProcessor 
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://Talvavan.Pritebex.ServiceModel/ICommandProcessor/Process", ReplyAction="http://Talvavan.Pritebex.ServiceModel/ICommandProcessor/ProcessResponse")]
        void Process(string[] arguments);
    }

}
