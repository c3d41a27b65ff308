using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace CityServer.AICares.SupportClass
{
    /// <summary>The normal distribution of a sample: its mean and standard deviation, and its graph.</summary>
    public class StandardDistribution
    {
        private readonly List<double> values;
        private readonly double Mean, StandardDeviation;

        public StandardDistribution(List<double> values)
        {
            this.values = values;
            Mean = values.Average();
            StandardDeviation = Math.Sqrt(values.Sum(v => (v - Mean) * (v - Mean)) / values.Count);
        }

        /// <summary>The density at x.</summary>
        private double Density(double x)
        {
            double z = (x - Mean) / StandardDeviation;
            return Math.Exp(-z * z / 2) / (StandardDeviation * Math.Sqrt(2 * Math.PI));
        }

        /// <summary>
        /// The graph of the density from mean - 3σ to mean + 3σ, the sample's values marked on the axis,
        /// in a picture of width × height with margin pixels round the plot, labels in the named font.
        /// </summary>
        public Bitmap GetGaussianDistributionGraph(int width, int height, int margin, string fontName)
        {
            var bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (var font = new Font(fontName, 10))
            {
                g.Clear(Color.White);
                double from = Mean - 3 * StandardDeviation, to = Mean + 3 * StandardDeviation, top = Density(Mean);
                Func<double, float> px = x => (float)(margin + (x - from) / (to - from) * (width - 2 * margin));
                Func<double, float> py = y => (float)(height - margin - y / top * (height - 2 * margin));
                g.DrawLine(Pens.Black, margin, height - margin, width - margin, height - margin);
                var curve = Enumerable.Range(0, 201).Select(i => from + (to - from) * i / 200).Select(x => new PointF(px(x), py(Density(x)))).ToArray();
                g.DrawLines(Pens.Blue, curve);
                foreach (double v in values.Where(v => v >= from && v <= to))
                {
                    g.DrawLine(Pens.Red, px(v), height - margin, px(v), height - margin + 5);
                }
                for (int k = -3; k <= 3; k++)
                {
                    double x = Mean + k * StandardDeviation;
                    g.DrawString(x.ToString("0.##"), font, Brushes.Black, px(x), height - margin + 8);
                }
            }
            return bitmap;
        }
    }
}
