using System;
using Mindset;
using Xunit;

public class MindsetDataTests
{
	[Fact]
	public void StrongAlphaWinsOverWeakBeta()
	{
		// Raw EEG as the headset reader feeds it: 512 samples/s, 10 Hz alpha plus a weak 20 Hz beta.
		var data = new MindsetData(5);
		// 0 is a good signal; the reset test later sets 200 for a poor one.
		data.dataPoorsgn = 0;
		Feed(data, 6, t => 100 * Math.Sin(2 * Math.PI * 10 * t) + 20 * Math.Sin(2 * Math.PI * 20 * t));
		float[] bands = data.GetDataValues();
		for (int i = 0; i < bands.Length; i++)
			if (i != data.ALPHA_KEY)
				Assert.True(bands[data.ALPHA_KEY] > bands[i], $"band {i} = {bands[i]} >= alpha {bands[data.ALPHA_KEY]}");
		// The weak 20 Hz part still lifts beta above gamma, which got no signal.
		Assert.True(bands[data.BETA_KEY] > bands[data.GAMMA_KEY]);
	}

	static void Feed(MindsetData data, double seconds, Func<double, double> raw)
	{
		// Feeds seconds × SAMPLE_RATE samples; for 6 s at 512 samples/s that is 3072 calls to
		// UpdateData.
		for (int n = 0; n < seconds * data.SAMPLE_RATE; n++)
		{
			data.dataRaw = (float)raw((double)n / data.SAMPLE_RATE);
			data.UpdateData();
		}
	}

	[Fact]
	public void FlatSignalReadsZeroAndAResetLeavesNoOldAverage()
	{
		Func<double, double> alpha = t => 100 * Math.Sin(2 * Math.PI * 10 * t);
		var data = new MindsetData(5);
		data.dataPoorsgn = 0;
		Feed(data, 3, t => 0);   // good signal, no energy: no 0/0 in the filters
		Assert.All(data.GetDataValues(), v => Assert.Equal(0f, v));
		Feed(data, 6, alpha);
		Assert.True(data.GetDataValues()[data.ALPHA_KEY] > 0.5f);

		// Reset, then poor signal (each band 0): the filtered values fall to 0, not stay at the old average.
		data.ResetDataValues();
		data.dataPoorsgn = 200;
		Feed(data, 6, alpha);
		Assert.All(data.GetDataValues(), v => Assert.Equal(0f, v));
	}
}
