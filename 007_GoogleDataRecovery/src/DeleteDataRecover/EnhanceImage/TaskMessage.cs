namespace DeleteDataRecover.EnhanceImage
{
    /// <summary>
    /// A request to RealSRImaging.exe (sent as Base64 JSON on its stdin): task type 0 enhances
    /// input_path into output_path with the model folder model_path, task type 1 stops the engine.
    /// </summary>
    public class TaskMessage
    {
        public string log_path { get; set; }
        public int task_type { get; set; }
        public string input_path { get; set; }
        public string output_path { get; set; }
        public string model_path { get; set; }
        public int tile_size { get; set; }
        public int gpu_id { get; set; }

        public TaskMessage(int taskType)
        {
            task_type = taskType;
        }

        public TaskMessage(string logPath, int taskType, string inputPath, string outputPath, string modelPath, int tileSize, int gpuId)
        {
            log_path = logPath;
            task_type = taskType;
            input_path = inputPath;
            output_path = outputPath;
            model_path = modelPath;
            tile_size = tileSize;
            gpu_id = gpuId;
        }
    }
}
