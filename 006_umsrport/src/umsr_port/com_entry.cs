/*
 * Describes one device command: its numeric code, a function name built from the enum name, a
 * parameter list with descriptions, a category, an access level and a function type. GetFunktion
 * builds the string exposed as Command from a type prefix, the code, the shared access code for
 * codes above 100 and the current parameter text. GetFunktionText and GetFunktionDemo build the
 * same shape with the access code masked; the demo form uses parameter names. Setting parameter
 * raises change notifications so bound command strings refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;

namespace umsr_port {
    public class com_entry : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
            PropertyChanged?.Invoke(this, e);
        }
        public int code_nr => (int)code;
        public string Command => GetFunktion();
        public string CommandText => GetFunktionText();
        string _pa = "";
        /// <summary>
        /// Command and CommandText read this value, so the setter notifies all three; changing
        /// code, func_typ or param raises no notification.
        /// </summary>
        public string parameter {
            get {
                return _pa;
            }
            set {
                _pa = value;
                OnPropertyChanged(new PropertyChangedEventArgs("parameter"));
                OnPropertyChanged(new PropertyChangedEventArgs("Command"));
                OnPropertyChanged(new PropertyChangedEventArgs("CommandText"));
            }
        }

        public FunctionTyp func_typ { get; set; }
        public AccessLevel accesslevel { get; set; }

        public UMSRCOMMANDS code { get; set; }
        public string functions { get; set; }

        /// <summary>
        /// Name plus parameter names in parentheses: name Foo with parameters a and b gives Foo (a,
        /// b), and with none it gives Foo ( ).
        /// </summary>
        public string FunctionProtoTyp {
            get {
                StringBuilder sb = new StringBuilder();
                sb.Append(functions);
                sb.Append(" (");
                if (this.paramcount > 0) {
                    foreach (param_entry pe in param) {
                        sb.Append(pe.name);
                        if (pe != param.Last()) {
                            sb.Append(", ");
                        }
                    }
                } else {
                    sb.Append(" ");
                }
                sb.Append(")");
                return sb.ToString();
            }
        }
        /// <summary>
        /// Filled by callers after construction; paramcount reads its count live, and a non-zero
        /// count is what adds the parameter part to the command strings.
        /// </summary>
        public List<param_entry> param = new List<param_entry>();
        public int paramcount => param.Count;
        public string desc { get; set; }
        public string Kategory { get; set; }

        /// <summary>
        /// desc, followed by one tab-indented line per parameter numbered from 1; the newline after
        /// desc is added only when parameters exist.
        /// </summary>
        public string fulldesc {
            get {
                StringBuilder sb = new StringBuilder();
                sb.Append(desc);
                if (paramcount > 0) {
                    sb.Append("\n");
                }
                int pc = 0;
                foreach (param_entry pe in param) {
                    pc++;
                    sb.AppendFormat("\tParam {0}:  ", pc);
                    sb.Append(pe.name).Append(" \t").Append(pe.desc);
                    sb.Append("\n");
                }
                return sb.ToString();
            }
        }

        public com_entry() {
        }
        /// <summary>
        /// Function name from the enum name: UMSRCOMMAND_READ_VALUE becomes READ_VALUE, then read
        /// value, then Read Value under de-DE title casing, and finally ReadValue.
        /// </summary>
        public com_entry(UMSRCOMMANDS c, string d) {
            CultureInfo ci = new CultureInfo("de-DE");
            code = c;
            string f_1 = c.ToString();
            f_1 = f_1.Replace("UMSRCOMMAND_", "");
            f_1 = f_1.ToLower();
            f_1 = f_1.Replace("_", " ");
            functions = ci.TextInfo.ToTitleCase(f_1);
            functions = functions.Replace(" ", "");
            desc = d;
        }
        /// <summary>
        /// Same name derivation, plus category.
        /// </summary>
        public com_entry(UMSRCOMMANDS c, string d, string k) {
            CultureInfo ci = new CultureInfo("de-DE");
            code = c;
            string f_1 = c.ToString();
            f_1 = f_1.Replace("UMSRCOMMAND_", "");
            f_1 = f_1.ToLower();
            f_1 = f_1.Replace("_", " ");
            functions = ci.TextInfo.ToTitleCase(f_1);
            functions = functions.Replace(" ", "");
            desc = d;
            Kategory = k;
        }
        /// <summary>
        /// Same as above plus access level; func_typ keeps the enum's default value.
        /// </summary>
        public com_entry(UMSRCOMMANDS c, string d, string k, AccessLevel al) {
            CultureInfo ci = new CultureInfo("de-DE");
            code = c;
            string f_1 = c.ToString();
            f_1 = f_1.Replace("UMSRCOMMAND_", "");
            f_1 = f_1.ToLower();
            f_1 = f_1.Replace("_", " ");
            functions = ci.TextInfo.ToTitleCase(f_1);
            functions = functions.Replace(" ", "");
            desc = d;
            Kategory = k;
            accesslevel = al;
        }
        public com_entry(UMSRCOMMANDS c, string d, string k, AccessLevel al, FunctionTyp ft) {
            CultureInfo ci = new CultureInfo("de-DE");
            code = c;
            string f_1 = c.ToString();
            f_1 = f_1.Replace("UMSRCOMMAND_", "");
            f_1 = f_1.ToLower();
            f_1 = f_1.Replace("_", " ");
            functions = ci.TextInfo.ToTitleCase(f_1);
            functions = functions.Replace(" ", "");
            desc = d;
            Kategory = k;
            accesslevel = al;
            func_typ = ft;
        }
        public string GetFunktion() {
            StringBuilder sb = new StringBuilder();
            switch (func_typ) {
                case FunctionTyp.Config:
                    sb.Append("@");
                    break;
                case FunctionTyp.FastCommand:
                    sb.Append("%");
                    break;
                case FunctionTyp.LogCommand:
                    sb.Append("?");
                    break;
                default:
                    break;
            }
            sb.Append(code_nr);
            // Only codes above 100 carry the access code, read at call time from the umsr_data
            // singleton; code 100 itself gets none.
            if (code_nr > 100) {
                sb.Append("_").Append(umsr_data.getInstance().AccessCode);
            }
            // Appended whenever parameters are defined, even while the text is still empty, which
            // leaves a trailing underscore.
            if (paramcount > 0) {
                sb.Append("_");
                sb.Append(this.parameter);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Same layout as GetFunktion but writes _xxxxx in place of the access code.
        /// </summary>
        public string GetFunktionText() {
            StringBuilder sb = new StringBuilder();
            switch (func_typ) {
                case FunctionTyp.Config:
                    sb.Append("@");
                    break;
                case FunctionTyp.FastCommand:
                    sb.Append("%");
                    break;
                case FunctionTyp.LogCommand:
                    sb.Append("?");
                    break;
                default:
                    break;
            }
            sb.Append(code_nr);
            if (code_nr > 100) {
                sb.Append("_xxxxx");
            }
            if (paramcount > 0) {
                sb.Append("_");
                sb.Append(this.parameter);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Puts each parameter name after its own underscore, e.g. ?20_a_b for a LogCommand with
        /// code 20 and parameters a and b.
        /// </summary>
        public string GetFunktionDemo() {
            StringBuilder sb = new StringBuilder();
            switch (func_typ) {
                case FunctionTyp.Config:
                    sb.Append("@");
                    break;
                case FunctionTyp.FastCommand:
                    sb.Append("%");
                    break;
                case FunctionTyp.LogCommand:
                    sb.Append("?");
                    break;
                default:
                    break;
            }
            sb.Append(code_nr);
            if (code_nr > 100) {
                sb.Append("_xxxxx");
            }
            if (paramcount > 0) {
                foreach (param_entry pe in param) {
                    sb.Append("_" + pe.name);
                }
            }
            return sb.ToString();
        }
    }
}
