namespace Modbus2MBusConfig.PropertyContainers.Misc {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class IndicesObjectProperties {
        private static global::System.Resources.ResourceManager resourceMan;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal IndicesObjectProperties() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(
                        "Modbus2MBusConfig.PropertyContainers.Misc.IndicesObjectProperties",
                        typeof(IndicesObjectProperties).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
    }
}
