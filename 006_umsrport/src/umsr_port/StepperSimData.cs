namespace umsr_port {
    /// <summary>
    /// Simulationsdaten Schrittmotor
    /// </summary>
    public class StepperSimData {
        /// <summary>
        /// Zeit in Sekunden
        /// </summary>
        public double time_in_s { get; set; }

        /// <summary>
        /// accel_count
        /// </summary>
        public ushort accel_count { get; set; }

        /// <summary>
        /// new_step_delay
        /// </summary>
        public ushort new_step_delay { get; set; }

        /// <summary>
        /// Frequenz
        /// </summary>
        public double freq { get; set; }
    } // class

} // namespace
