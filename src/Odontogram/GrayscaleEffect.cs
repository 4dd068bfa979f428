namespace VelnoLin.Fundamentals.UI.Controls.Odontogram
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Effects;

    /// <summary>
    /// Blends each pixel towards its luminance grey: a DesaturationFactor of 1 keeps the colours,
    /// 0 is fully grey, and values between blend linearly.
    /// </summary>
    public class GrayscaleEffect : ShaderEffect
    {
        public static readonly DependencyProperty InputProperty =
            RegisterPixelShaderSamplerProperty("Input", typeof(GrayscaleEffect), 0);

        public static readonly DependencyProperty DesaturationFactorProperty =
            DependencyProperty.Register(
                "DesaturationFactor",
                typeof(double),
                typeof(GrayscaleEffect),
                new UIPropertyMetadata(1d, PixelShaderConstantCallback(0)));

        /// <summary>
        /// Hand-assembled ps_2_0 bytecode, one DWORD per token:
        /// <code>
        /// ps_2_0
        /// def c1, 0.299, 0.587, 0.114, 0
        /// dcl t0.xy
        /// dcl_2d s0
        /// texld r0, t0, s0
        /// dp3 r1.x, r0, c1
        /// add r2.xyz, r0, -r1.x
        /// mad r0.xyz, r2, c0.x, r1.x
        /// mov oC0, r0
        /// end
        /// </code>
        /// </summary>
        private static readonly uint[] ShaderBytecode =
        {
            0xFFFF0200,
            0x05000051, 0xA00F0001, 0x3E991687, 0x3F1645A2, 0x3DE978D5, 0x00000000,
            0x0200001F, 0x80000000, 0xB0030000,
            0x0200001F, 0x90000000, 0xA00F0800,
            0x03000042, 0x800F0000, 0xB0E40000, 0xA0E40800,
            0x03000008, 0x80010001, 0x80E40000, 0xA0E40001,
            0x03000002, 0x80070002, 0x80E40000, 0x81000001,
            0x04000004, 0x80070000, 0x80E40002, 0xA0000000, 0x80000001,
            0x02000001, 0x800F0800, 0x80E40000,
            0x0000FFFF,
        };

        private static readonly PixelShader Shader = CreatePixelShader();

        public GrayscaleEffect()
        {
            PixelShader = Shader;
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(DesaturationFactorProperty);
        }

        public Brush Input
        {
            get => (Brush)GetValue(InputProperty);
            set => SetValue(InputProperty, value);
        }

        public double DesaturationFactor
        {
            get => (double)GetValue(DesaturationFactorProperty);
            set => SetValue(DesaturationFactorProperty, value);
        }

        private static PixelShader CreatePixelShader()
        {
            // Windows is little-endian, so the DWORDs copy straight into the byte stream.
            var bytes = new byte[ShaderBytecode.Length * sizeof(uint)];
            Buffer.BlockCopy(ShaderBytecode, 0, bytes, 0, bytes.Length);

            var pixelShader = new PixelShader();
            pixelShader.SetStreamSource(new MemoryStream(bytes));
            pixelShader.Freeze();
            return pixelShader;
        }
    }
}
