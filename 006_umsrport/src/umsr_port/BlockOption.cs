namespace umsr_port
{
    /// <summary>
    /// One entry of the "add block" catalog (pmBlockFactory.GetBlockOption): a function, and for
    /// functions with sub-functions one entry per sub-function.
    /// </summary>
    public class BlockOption
    {
        public bool IsRealIO { get; set; }
        public string Titel { get; set; }
        public byte Func { get; set; }
        public string Desc { get; set; }
        public byte SubFunc { get; set; }
        public string SubFuncTitel { get; set; }
        public string GroupDesc { get; set; }
        public bool IsEnable { get; set; }
    }
}
