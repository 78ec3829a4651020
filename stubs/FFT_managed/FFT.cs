namespace FFT_managed { public class FFT {} }
