// Stand-in for the FFT_managed library (namespace FFT_managed) used by MindsetData: the transform itself is MathNet.Numerics'.
using System;
using MathNet.Numerics.IntegralTransforms;

namespace FFT_managed
{
	public class FFT
	{
		private int length;

		// Sets the transform length (a power of two).
		public void Init(int n)
		{
			length = n;
		}

		// In-place transform of (re, im): forward unscaled, inverse scaled by 1/N.
		public void Run(double[] re, double[] im, bool inverse)
		{
			if (inverse)
				Fourier.Inverse(re, im, FourierOptions.Matlab);
			else
				Fourier.Forward(re, im, FourierOptions.Matlab);
		}

		// |X[k]| for each of the Init length bins.
		public double[] Magnitude(double[] re, double[] im)
		{
			double[] mag = new double[length];
			for (int i = 0; i < length; i++)
				mag[i] = Math.Sqrt(re[i] * re[i] + im[i] * im[i]);
			return mag;
		}
	}
}
