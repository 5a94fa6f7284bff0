/*
 * Represents a polynomial of degree up to four as an array of coefficients, lowest order first. It
 * can be evaluated, differentiated, sampled into point lists (optionally filtered by a y range),
 * or fitted to measured points by least squares using a thin QR decomposition. The partial window
 * class keeps a temperature clamped to −20…85 and, on button click, passes it as text to the power
 * temperature calibration command before closing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using static umsr_port.umsr_data;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using MathNet.Numerics.LinearAlgebra;
using System.Runtime.CompilerServices;
using System.Text;
using System.Timers;

using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra.Factorization;

namespace braroVio.tools
{
    public class Polynom
    {
        /// <summary>
        /// Index i holds the coefficient of x^i, so index 0 is the constant term.
        /// </summary>
        double[] _param;
        public double[] Parameter
        {
            get { return _param; }
            set { _param = value; }
        }
        /// <summary>
        /// Evaluation loops run from 0 to Grad, so Grad must not exceed Parameter.Length − 1.
        /// </summary>
        public int Grad
        {
            get;
            set;
        }

        public double a0
        {
            get
            {
                // Coefficients beyond the array length read as 0, so a lower-degree polynomial
                // behaves as if its higher terms were zero; the setters do no such length check.
                if (Parameter.Count() < 1)
                    return 0;
                return _param[0];
            }
            set
            {
                _param[0] = value;
            }
        }
        public double a1
        {
            get
            {
                if (Parameter.Count() < 2)
                    return 0;
                return _param[1];
            }
            set
            {
                _param[1] = value;
            }
        }
        public double a2
        {
            get
            {
                if (Parameter.Count() < 3)
                    return 0;
                return _param[2];
            }
            set
            {
                _param[2] = value;
            }
        }
        public double a3
        {
            get
            {
                if (Parameter.Count() < 4)
                    return 0;
                return _param[3];
            }
            set
            {
                _param[3] = value;
            }
        }
        public double a4
        {
            get
            {
                if (Parameter.Count() < 5)
                    return 0;
                return _param[4];
            }
            set
            {
                _param[4] = value;
            }
        }

        /// <summary>
        /// No coefficient array is created here, so Parameter (and Grad) must be assigned before
        /// the accessors, ToString or evaluation are used.
        /// </summary>
        public Polynom()
        {
            Grad = 0;
        }

        public Polynom(double[] param)
        {
            Parameter = param;
            // Degree is derived from the coefficient count, e.g. five coefficients give degree 4,
            // and six would throw below.
            Grad = param.Length - 1;
            if (Grad > 4)
                throw new Exception("Diese Polynomklasse unterstützt nur Polynome bis 4. Grades");
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // With coefficients {1, 2, 3} this produces "y = 1  + 2 x^1 + 3 x^2".
            sb.AppendFormat("y = {0} ", _param[0]);
            for (int i = 1; i <= Grad; i++)
                sb.AppendFormat(" + {0} x^{1}", _param[i], i);

            return sb.ToString();
        }

        public double GetValue(double x)
        {
            // Sums a_i·x^i; with {1, 2, 3} and x = 2 this gives 1 + 4 + 12 = 17.
            double yi = 0;
            for (int i = 0; i <= Grad; i++)
                yi += Math.Pow(x, i) * _param[i];
            return yi;
        }

        public double GetIncreaseValue(double x)
        {
            double value = 0;
            // Computes the derivative, so the constant term is skipped; with {1, 2, 3} and x = 2
            // it gives 2 + 2·3·2 = 14.
            for (int i = 1; i <= Grad; i++)
            {
                value = value + Math.Pow(x, i-1) * _param[i] * i;
            }
            return value;
        }

        public List<Point> PolynomSegment(double p1x,double p2x,int pointcount)
        {
            List<Point> segmentliste = new List<Point>();
            double spanne = p2x - p1x;
            // The step size is the span divided by pointcount; for 0 to 1 with pointcount 4 the
            // step is 0.25, giving x = 0, 0.25, 0.5, 0.75, 1.
            double wert = (double)spanne / pointcount;
            // A zero span yields a single point at p1x.
            if (spanne == 0)
            {
                segmentliste.Add(new Point(p1x, GetValue(p1x)));
            }
            else if (spanne > 0)
            {
                for (double i = p1x; i <= p2x; i = i + wert)
                    segmentliste.Add(new Point(i, GetValue(i)));
            }
            else
            {
                // When p2x < p1x the step is negative, so this loop walks downward from p1x to
                // p2x.
                for (double i = p1x; i >= p2x; i = i + wert)
                    segmentliste.Add(new Point(i, GetValue(i)));
            }
            return segmentliste;
        }

        public List<Point> PolynomSegment(double p1x, double p2x, int pointcount,double ymin,double ymax)
        {
            double tmpwert = 0;
            List<Point> segmentliste = new List<Point>();
            double spanne = p2x - p1x;
            double wert = (double)spanne / pointcount;

            if (spanne == 0)
            {
                tmpwert = GetValue(p1x);
                // Points are kept only if ymin < y ≤ ymax, so the lower bound is exclusive and the
                // upper inclusive.
                if (tmpwert > ymin && tmpwert <= ymax)
                    segmentliste.Add(new Point(p1x, tmpwert));
            }
            else if (spanne > 0 )
            {
                for (double i = p1x; i <= p2x; i = i + wert)
                {
                    tmpwert = GetValue(i);
                    if(tmpwert > ymin && tmpwert <= ymax)
                    segmentliste.Add(new Point(i, tmpwert));
                }
            }
            else
            {
                for (double i = p1x; i >= p2x; i = i + wert)
                {
                    tmpwert = GetValue(i);
                    if (tmpwert > ymin && tmpwert <= ymax)
                        segmentliste.Add(new Point(i, tmpwert));
                }
            }
            return segmentliste;
        }




        /// <summary>
        /// Nimmt eine Punktliste und bestimmt ein Polynom für die Eingabe der Werte x und des Grades des zu berechnenden Polynoms
        /// </summary>
        /// <param name="pointl"></param>
        /// <param name="degree"></param>
        public static Polynom GetPolynomFromDatafit(Point[] pointl,int degree)
        {
            //Matrices
            DenseMatrix X = new DenseMatrix(pointl.Length, degree + 1);//m=pointl.Length, n=degree+1

            //====================================
            //Eingabematrix X wird anhand der Punktliste bestimmt
            //====================================
            for (int i = 0; i < X.RowCount; i++) 
            {
                // Each row is a Vandermonde row, e.g. x = 2 with degree 2 gives [1, 2, 4].
                for (int j = 0; j <= degree; j++)
                {
                    X[i, j] = Math.Pow(pointl[i].X, j);
                }
            }

            //====================================
            //Ausgabeergebnisvektor wird anhand der Parameter der Punktliste bestimmt
            //====================================
            Matrix<double> Y = new DenseVector(pointl.Length).ToColumnMatrix();

            for (int i = 0; i < pointl.Length; i++)
            {
                Y[i, 0] = pointl[i].Y;
            }

            //====================================
            //R von X extrahieren, weil es obere Dreiecksmatrix ist
            //====================================
            Matrix<double> R = X.QR(MathNet.Numerics.LinearAlgebra.Factorization.QRMethod.Thin).R.SubMatrix(0, degree + 1, 0, degree + 1);
            // Since X = Q·R, multiplying by R⁻¹ recovers Q.
            Matrix<double> XTRA = X.Multiply(R.Inverse());
            

            //Parameter des Vektors bestimmt
            //auf Grundlage der Matrix X und des Vektors Y
            Matrix<double> COEFF = R.Inverse().Multiply(XTRA.TransposeThisAndMultiply(Y));

            // The coefficients R⁻¹·Qᵀ·Y are the least-squares solution, lowest order first; a
            // degree above 4 makes the Polynom constructor throw.
            return new Polynom(COEFF.Column(0).ToArray());
        }
    }

    public partial class TemperaturKalWindow : System.Windows.Window
    {
        public double Temp { 
            get
            {
                return _temp;
            }
            set
            {
                // Values outside −20…85 are clamped to the nearest bound, e.g. 100 becomes 85.
                _temp = value;
                if (_temp < -20)
                    _temp = -20;
                if(_temp > 85)
                {
                    _temp = 85;
                }
            }
        }

        /// <summary>
        /// Starts at 25 until the user changes it.
        /// </summary>
        private double _temp = 25;

        public TemperaturKalWindow()
        {
            InitializeComponent();
            // Makes XAML bindings resolve against this window's own properties such as Temp.
            this.DataContext = this;
        }

        private void KalBtn_Click(object sender, RoutedEventArgs e)
        {
            // Temp is converted with the default double.ToString(), which formats using the
            // current culture.
            MainPMSystem.command.PowerTemperaturCalibration(Temp.ToString());
            // Setting DialogResult closes a window opened with ShowDialog and returns true to the
            // caller.
            this.DialogResult = true;
        }
    }
}
